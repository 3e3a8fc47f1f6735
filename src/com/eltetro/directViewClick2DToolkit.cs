/*
 * Drives a tk2d sprite animator on a child object: Awake finds it, starts animName at once and
 * hooks the completion handler. A tap that the fish tray allows restarts animName, can move a
 * dolphin to a fixed start position, reinstalls the handler, runs the timed particle burst and
 * dispatches up to three chained sounds. When a clip completes with backToOtherAnimation set, the
 * idle clip plays and the dolphin returns to its stored position.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using SmoothMoves;

namespace com.eltetro
{	
	public class directViewClick2DToolkit : EventView
	{
		private tk2dSpriteAnimator anim;
		
		public string animName;
		public string idleAnimName;
		
		public bool playSound;
		public string soundName;
		public string secondSoundName;
		public string thirdSoundName;
		
		public bool backToOtherAnimation = false;

		private FishTrayView FishTrayView;
		
		public bool fishtrayOpen = false;
		
		public bool dolphinAnimation = false;
		private Vector3 oldDolphinPos;

		private List<ParticleSystem> systems = new List<ParticleSystem>();

		internal void Awake(){
			anim = gameObject.GetComponentInChildren<tk2dSpriteAnimator>();  
			anim.Play(animName);  
			// Plain assignment replaces any completion handler the animator already held.
			anim.AnimationCompleted = HitCompleteDelegate;
			
			if (dolphinAnimation)
			{
				// This is set only here, so if the dolphin flag is turned on after Awake, the
				// restore uses the zero vector.
				oldDolphinPos = new Vector3(-266.0283f, -93.18f, 0);
			}
		}
		
		public void OnEnable()
		{
			systems.Clear ();
			systems.AddRange (transform.GetComponentsInChildren<ParticleSystem>());
			EnableEmission (false);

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
			// OnEnable does not restore the handler, so the next tap reassigns it.
			anim.AnimationCompleted = null;
		}
		
		private void HitCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)    
		{
			// The clip argument is ignored, so when the flag is set, the end of any clip, idle
			// included, replays idleAnimName.
			if(backToOtherAnimation)
			{
				anim.Play(idleAnimName);  
				
				if (dolphinAnimation)
				{
					transform.localPosition = this.oldDolphinPos;
				}
			}
		}
		
		//Clicked event for listener
		public void Clicked(IEvent evt)
		{
			if ((FishTrayView != null && !FishTrayView.TrayVisible && !FishTrayView.TrayShowing) || fishtrayOpen == false)
			{
				if (anim != null)
				{
					anim.Stop ();
					
					anim.Play(animName);

					if (dolphinAnimation)
					{
						gameObject.transform.localPosition = new Vector3(-228.9f,-141.91f, 0);
					}

					// This is needed because OnDisable clears the handler.
					anim.AnimationCompleted = HitCompleteDelegate;

					StartCoroutine (PlayFX ());	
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
						
						GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,soundEvent2);
					}
				}
			}
		}

		private IEnumerator PlayFX()
		{
			// The burst spans 0.85 s to 1.25 s after the tap.
			yield return new WaitForSeconds (.85f);
			
			EnableEmission (true);
			yield return new WaitForSeconds (.4f);

			EnableEmission (false);
		}
		
		private void EnableEmission(bool _v)
		{
			foreach (var ps in systems) {
				ps.enableEmission = _v;
			}
		}
	}
}
