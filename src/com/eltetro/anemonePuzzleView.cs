/*
 * Plays the engine bone animation when the board dispatcher reports a click on a transform named
 * engineHit; other clicks are only logged. OnEnable stops the animation and subscribes, and
 * OnDisable unsubscribes.
 */
namespace com.eltetro
{
	using strange.extensions.mediation.impl;
	using UnityEngine;
	using strange.extensions.dispatcher.eventdispatcher.api;
	
	public class anemonePuzzleView : EventView
	{
		public SmoothMoves.BoneAnimation anim;
		
		private ParticleSystem particles;
		
		private float lastTap = 0;

        private bool canReact;

		internal void init(){
		
		}

		public void OnEnable()
		{
			Debug.Log("ONENABLE CLICK ENGINE");
			GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, Click);
			
			// Stopping on enable keeps the clip still until the first matching click.
			anim.Stop();
		}
		
		public void OnDisable()
		{
			GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, Click);
			
		}
			
		private void Click(IEvent evt)
		{
			PayoffEventData data = evt.data as PayoffEventData;
			Debug.Log(data.transform.name);

			if(data.transform.name == "engineHit"){
                anim.Play("engine");
			}
		}
		
		
		
	}
	
}
