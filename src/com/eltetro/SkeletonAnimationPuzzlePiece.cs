/*
 * Replays a Spine spawn animation on a puzzle piece at Start, on each touch from the sibling
 * InputDetectable, and whenever ReloadAnimation is called through IReloadableSpineAnimation.
 */
namespace com.eltetro
{
	using strange.extensions.mediation.impl;
	using UnityEngine;
	
	public class SkeletonAnimationPuzzlePiece : EventView, IReloadableSpineAnimation
	{
		[SerializeField]
		private SkeletonDataAsset skeletonData;
		
		[Header("Animations")]
		[SpineAnimation("", "skeletonData")]
		public string spawn;
		[SpineAnimation("", "skeletonData")]
		public string idle;

		[SerializeField]
		private bool allowIdle;
		
		protected override void Start()
		{
            base.Start();
			this.Play();
		}
		
		private void Play()
		{
			SkeletonAnimation skeleton = this.GetComponent<SkeletonAnimation>();
			skeleton.state.SetAnimation(0, spawn, false);

            // Idle is queued to loop after spawn only when allowIdle is set; otherwise spawn plays
            // once and nothing follows it on track 0.
            if (allowIdle) {
			    skeleton.state.AddAnimation(0, idle, true, 0f);
            }
		}
		public void OnEnable()
		{
			InputDetectable inputDetectable = this.transform.GetComponent<InputDetectable>();
			inputDetectable.dispatcher.AddListener(InputEvent.DOWN, this.TouchDown);
		}
		
		public void OnDisable()
		{
			InputDetectable inputDetectable = this.transform.GetComponent<InputDetectable>();
			inputDetectable.dispatcher.RemoveListener(InputEvent.DOWN, this.TouchDown);
		}
		
		public void ReloadAnimation()
		{
			Play();
		}
		
		private void TouchDown(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
		{
			Play();
		}
	}	
}
