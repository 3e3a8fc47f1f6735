/*
 * Plays a tk2d sprite animation on a tap and also sends the object swimming right across the
 * screen and back to its resting spot. Awake picks up the animator, starts animName, hooks
 * completion and classifies the screen aspect ratio. A tap the fish tray allows restarts the clip,
 * bursts particles, chains up to three sounds and sets swimmingAcross. Update then moves the
 * object, wraps it from the right edge to the left and stops it at x = 8.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace com.eltetro
{
	public class directViewClick2DToolkitLaternFish : EventView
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

		private bool swimmingAcross;
		private bool crossedBorder;

		private bool isiPhone;

		internal void Awake(){
			this.anim = gameObject.GetComponentInChildren<tk2dSpriteAnimator>();

			this.anim.Play (this.animName);  

			this.anim.AnimationCompleted = this.HitCompleteDelegate;

			if (this.dolphinAnimation)
			{
				this.oldDolphinPos = new Vector3(-266.0283f, -93.18f, 0);
			}

			// 3:2 and 16:9 set isiPhone, 4:3 clears it, and any other ratio leaves the default
			// false. For example, 1136x640 gives 1.775 and counts as true, while 2048x1536 gives
			// 1.333 and counts as false. The ±0.1 windows around 1.5 and 1.333 overlap near 1.42,
			// and the 3:2 check wins.
			float aspectRatioToScale = Screen.width /(float) Screen.height;
			if (Mathf.Abs (aspectRatioToScale - (1.5f)) < 0.1f) {
				isiPhone =  true; //3:2
			} else if (Mathf.Abs (aspectRatioToScale - (1.3333334f)) < 0.1f) {
				isiPhone = false; //4:3
			} else if (Mathf.Abs (aspectRatioToScale - (1.7777778f)) < 0.1f) {
				isiPhone = true; //16:9
			}
			
		}
		
		public void OnEnable()
		{
			systems.Clear ();
			this.systems.AddRange (transform.GetComponentsInChildren<ParticleSystem>());
			EnableEmission (false);

			InputDetectable detectable = this.transform.GetComponent<InputDetectable>();
			detectable.dispatcher.AddListener (InputEvent.DOWN, Clicked);
			
			if (fishtrayOpen)
			{
				this.FishTrayView = (FishTrayView) FindObjectOfType(typeof(FishTrayView));
			}
		}
		
		public void OnDisable()
		{
			InputDetectable detectable = this.transform.GetComponent<InputDetectable> ();
			detectable.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
			this.anim.AnimationCompleted = null;
		}
		
		private void HitCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)    
		{
			if(backToOtherAnimation)
			{
				this.anim.Play(idleAnimName);  
				
				if (dolphinAnimation)
				{
					transform.localPosition = this.oldDolphinPos;
				}
				
			}
		}
		
		//Clicked event for listener
		public void Clicked(IEvent evt)
		{
			if ((this.FishTrayView != null && !this.FishTrayView.TrayVisible && !this.FishTrayView.TrayShowing) || fishtrayOpen == false)
			{
				if (this.anim != null)
				{
					this.anim.Stop ();
					
					this.anim.Play(animName);

					if (dolphinAnimation)
					{
						gameObject.transform.localPosition = new Vector3(-228.9f,-141.91f, 0);
					}

					this.anim.AnimationCompleted = this.HitCompleteDelegate;

					StartCoroutine (PlayFX ());	
					// Swimming starts only when an animator was found. A tap during a swim leaves
					// the current crossing running.
					swimmingAcross = true;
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

		public void Update()
		{
			if (swimmingAcross)
			{
				// Motion of 1015 units per second is applied before the bounds are checked, about
				// 17 units per frame at 60 frames per second.
				gameObject.transform.localPosition += new Vector3(1015 * Time.deltaTime, 0, 0);

				float newXPos = 0f; 
				float maxXPos = 0f;

				if (isiPhone)
				{
					 maxXPos = 1600f * 1f;
					 newXPos = -1600 * 1f;
				}
				else
				{
					maxXPos = 1248f;
					newXPos = -1313.757f;
				}
				
				// The wrap frame sets crossedBorder and skips the stop check, which runs only on
				// later frames.
				if (gameObject.transform.localPosition.x > maxXPos)
				{
					crossedBorder  = true;
					gameObject.transform.localPosition = new Vector3(newXPos, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
				}
				else if (crossedBorder)
				{
					// The stop at 8 needs a wrap first, so an object starting right of 8 swims on
					// to the edge before it can stop. With isiPhone, starting from x = 8, it takes
					// about 1.57 s to pass 1600 and wrap to -1600, then about 1.58 s to pass 8 and
					// snap back onto it. Otherwise it passes 1248 after about 1.22 s and returns
					// from -1313.757 in about 1.30 s.
					if (gameObject.transform.localPosition.x > 8f)
					{
						swimmingAcross = false;
						crossedBorder = false;
						gameObject.transform.localPosition = new Vector3(8f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
					}
				}
				
					
			}
		}
		
		private IEnumerator PlayFX()
		{
			yield return new WaitForSeconds (.85f);
			
			EnableEmission (true);
			yield return new WaitForSeconds (.4f);
			
			// Emission runs from 0.85 s to 1.25 s after the tap.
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
