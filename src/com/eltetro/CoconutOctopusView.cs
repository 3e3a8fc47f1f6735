/*
 * Moves a Spine creature between two states, inside and outside a coconut, and dispatches a sound
 * at each transition. Start and ReloadAnimation play a full sequence: into, inIdle, outof, then
 * looping idle, which leaves the creature outside. Each touch plays the voice-over. If no
 * transition is running, a touch also flips isInCoconut and plays the matching transition into its
 * looping idle. isAnimating is set when a sequence begins and cleared by the Start callback of its
 * final looping entry, which stops transitions from overlapping.
 */
using System;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using Spine;

namespace com.eltetro
{
	public class CoconutOctopusView : strange.extensions.mediation.impl.EventView, IReloadableSpineAnimation
	{
		[SerializeField]
		private SkeletonDataAsset skeletonData;

		// Animations
		[SpineAnimation("", "skeletonData")]
		[Header("Animations")]
		public string inIdle;
		[SpineAnimation("", "skeletonData")]
		public string outof;
		[SpineAnimation("", "skeletonData")]
		public string into;
		[SpineAnimation("", "skeletonData")]
		public string idle;

		[SerializeField]
		private string intoSound;
		[SerializeField]
		private string outofSound;
		[SerializeField]
		private string voiceOver;


		/// <summary>
		/// True from the start of a sequence until its looping idle begins; touches during that
		/// time only play the voice-over.
		/// </summary>
		private bool isAnimating;
		/// <summary>
		/// Starts false, matching the intro sequence, which ends outside the coconut.
		/// </summary>
		private bool isInCoconut;

		protected override void Start()
		{
			base.Start();
			Play();
		}

		private void Play() {

			isAnimating = true;

			SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();

			SoundEventData intoSoundData = new SoundEventData(intoSound, (Action)(() => { }));
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, intoSoundData);

			skeletonAnimation.state.SetAnimation(0, into, false);
			// inIdle is not looped here so the queue moves on to outof.
			skeletonAnimation.state.AddAnimation(0, inIdle, false, 0f);

			TrackEntry outOfEntry = skeletonAnimation.state.AddAnimation(0, outof, false, 0f);
			TrackEntry idleEntry = skeletonAnimation.state.AddAnimation(0, idle, true, 0f);

			// The out-of sound is held back until that entry actually starts, so it lines up with
			// the animation rather than playing at once.
			outOfEntry.Start += (Spine.AnimationState trackIndex, int anim) => {
				SoundEventData outofSoundData = new SoundEventData(outofSound, (Action)(() => { }));
				GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, outofSoundData);
			};
			// Clearing the flag only here means touches cannot trigger a transition at any point
			// during the intro.
			idleEntry.Start += (Spine.AnimationState trackIndex, int anim) => {
				isAnimating = false;
			};
		}


		public void OnEnable()
		{
			InputDetectable inputDetectable = transform.GetComponent<InputDetectable>();
			inputDetectable.dispatcher.AddListener(InputEvent.DOWN, TouchDown);
		}

		public void OnDisable()
		{
			InputDetectable inputDetectable = transform.GetComponent<InputDetectable>();
			inputDetectable.dispatcher.RemoveListener(InputEvent.DOWN, TouchDown);
		}

		public void ReloadAnimation()
		{
			Play();
		}

		private void TouchDown(IEvent evt)
		{

			// The voice-over is sent before the isAnimating check, so it plays on every touch.
			SoundEventData voiceOverData = new SoundEventData(voiceOver, (Action)(() => { }));
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, voiceOverData);

			if (!isAnimating)
			{
				isAnimating = true;

				SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();

				// After the intro, the first touch plays into and then looping inIdle; the next
				// touch plays outof and then looping idle, and so on.
				if (!isInCoconut)
				{
					isInCoconut = true;

					SoundEventData intoSoundData = new SoundEventData(intoSound, (Action)(() => { }));
					GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, intoSoundData);

					skeletonAnimation.state.SetAnimation(0, into, false);
					TrackEntry idleEntry = skeletonAnimation.state.AddAnimation(0, inIdle, true, 0f);

					idleEntry.Start += (Spine.AnimationState trackIndex, int anim) => {
						isAnimating = false;
					};
				}
				else
				{
					isInCoconut = false;

					SoundEventData outofSoundData = new SoundEventData(outofSound, (Action)(() => { }));
					GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, outofSoundData);

					skeletonAnimation.state.SetAnimation(0, outof, false);
					TrackEntry idleEntry = skeletonAnimation.state.AddAnimation(0, idle, true, 0f);

					idleEntry.Start += (Spine.AnimationState trackIndex, int anim) => {
						isAnimating = false;
					};
				}
			}
		}
	}
}
