/*
 * Plays a configured BoneAnimation, sounds and a short particle burst when the object is tapped.
 * On enable it collects the child particle systems with emission off and subscribes to the input
 * DOWN event. A tap that the fish tray allows restarts the animation, either as action then idle
 * or as one clip with the particle burst, and then dispatches up to three sounds.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using SmoothMoves;

namespace com.eltetro
{	
	public class directViewClick : EventView
	{
		public BoneAnimation anim;
		
		public string animName;
		public string idleAnimName;

		public bool playSound;
		public string soundName;
		public string secondSoundName;
		public string thirdSoundName;

		public bool backToOtherAnimation = false;

		private List<ParticleSystem> systems = new List<ParticleSystem>();

		private FishTrayView FishTrayView;
		public bool fishtrayOpen = false;
		
		public void OnEnable()
		{
			// Clearing first keeps repeated enables from listing the same systems twice.
			systems.Clear();
			systems.AddRange(transform.GetComponentsInChildren<ParticleSystem>());
			EnableEmission(false);

			InputDetectable detectable = transform.GetComponent<InputDetectable>();
			detectable.dispatcher.AddListener (InputEvent.DOWN, Clicked);
			
			if (fishtrayOpen)
			{
				FishTrayView = (FishTrayView) FindObjectOfType(typeof(FishTrayView));
			}
		}
		
		public void OnDisable()
		{
			InputDetectable detectable = transform.GetComponent<InputDetectable> ();
			detectable.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
		}
		
		void Start()
		{
		}
		
		//Clicked event for listener
		public void Clicked(IEvent evt)
		{
			// With fishtrayOpen true, the tap is blocked if no tray was found or if the tray is
			// visible or showing.
			if ((FishTrayView != null && !FishTrayView.TrayVisible && !FishTrayView.TrayShowing) || fishtrayOpen == false)
			{
				if (anim != null)
				{
					anim.Stop ();
					
					if(backToOtherAnimation)
					{
						// The arguments go idle first and action second, as the coroutine expects.
						// This branch starts no particle burst.
						StartCoroutine(PlayQueuedAnimations(idleAnimName, animName));
					}
					else
					{
						anim.Play (animName);
						StartCoroutine (PlayFX ());				
					}
				}
				
				if (playSound)
				{
					SoundEventData soundEvent = new SoundEventData(soundName, ()=> {});
					
					GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,soundEvent);

					if(!string.IsNullOrEmpty(secondSoundName))
					{
						//Second Sound
						SoundEventData soundEvent2 = new SoundEventData(secondSoundName, ()=> {
							//Third Sound
							if(!string.IsNullOrEmpty(thirdSoundName))
							{
								SoundEventData soundEvent3 = new SoundEventData(thirdSoundName, ()=> {});
								
								GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,soundEvent3);
							}
						});
						
						// The third sound is dispatched from the callback carried in the second
						// sound's data, so when it plays depends on when the sound system invokes
						// that callback.
						GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,soundEvent2);
					}
				}
			}
		}

		private IEnumerator PlayFX()
		{
			// Emission runs from 0.85 s to 1.25 s after the tap. Each tap starts its own
			// coroutine, so rapid taps overlap.
			yield return new WaitForSeconds (.85f);

			EnableEmission (true );
			yield return new WaitForSeconds (.4f);
			
			EnableEmission(false);

		}

		private void EnableEmission(bool _v)
		{
			foreach (var ps in systems) {
				ps.enableEmission = _v;
			}
		}

		private IEnumerator PlayQueuedAnimations(string idleAnim, string actionAnim)
		{
			anim.Play (actionAnim);
			
			// The wait uses the clip's length in seconds, then switches to idle.
			yield return new WaitForSeconds (anim[actionAnim].length);

			anim.Stop(actionAnim);
			
			anim.Play(idleAnim);
		}
	}
}
