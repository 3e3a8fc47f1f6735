/*
 * Plays a tk2d sprite animation on a tap and sends the object swimming right across the screen and
 * back to rest. Awake picks up the animator, starts animName, hooks completion and classifies the
 * screen aspect ratio. A tap the fish tray allows restarts the clip, bursts particles, chains up
 * to three sounds and sets swimmingAcross. Update then moves the object, wraps it from the right
 * edge to the left and stops it at x = 18.83, with edges that depend on the aspect class.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using SmoothMoves;

namespace com.eltetro
{
	public class directViewClick2DToolkitParrotfish : EventView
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

			// 3:2 and 16:9 set isiPhone, 4:3 clears it, and other ratios leave it false. For
			// example, 1136x640 gives 1.775 and counts as true. The ±0.1 windows around 1.5 and
			// 1.333 overlap, and the 3:2 check wins.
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
			// The handler comes back on the next tap, not on re-enable.
			this.anim.AnimationCompleted = null;
		}
		
		private void HitCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)    
		{
			// The clip argument is ignored, so the end of any clip, idle included, replays
			// idleAnimName.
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
					// Swimming starts only when an animator was found. A tap during a swim keeps
					// the current crossing going.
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
				// On iPhone-class screens the object wraps after passing 2100 and reappears at
				// -950. On other screens it wraps after 1800 and reappears at -660.
				float newXPos = 0f; 
				float maxXPos = 0f;
				
				if (isiPhone)
				{
					maxXPos = 2100f;
					newXPos = -950f;
				}
				else
				{
					maxXPos = 1800f;
					newXPos = -660;
				}
				
				
				// The object moves 1015 units per second, about 17 units per frame at 60 frames
				// per second.
				gameObject.transform.localPosition += new Vector3(1015 * Time.deltaTime, 0, 0);
				
				if (gameObject.transform.localPosition.x > maxXPos)
				{
					// The wrap frame skips the stop check, which runs only on later frames.
					crossedBorder  = true;

					gameObject.transform.localPosition = new Vector3(newXPos, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
				}
				else if (crossedBorder)
				{
					// The stop needs a prior wrap. On an iPhone-class screen starting from rest at
					// 18.83, it takes about 2.05 s to pass 2100 and wrap to -950, then about 0.95
					// s to pass 18.83, where it snaps back and swimming ends. Otherwise it passes
					// 1800 after about 1.76 s and returns from -660 in about 0.67 s.
					if (gameObject.transform.localPosition.x > 18.83f)
					{
						swimmingAcross = false;
						crossedBorder = false;
						gameObject.transform.localPosition = new Vector3(18.83f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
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
