/*
 * Drives a SmoothMoves bone-animated object on press: with backToOtherAnimation it plays the
 * action clip and then the idle clip, otherwise it sets off a rightward swim in world space plus a
 * timed particle burst, and either way it can dispatch up to three chained sounds. OnEnable
 * collects child particle systems, subscribes Clicked to the DOWN event and picks wrap bounds from
 * the screen aspect ratio; OnDisable unsubscribes. Update moves the object while swimmingAcross is
 * set.
 */
namespace com.eltetro
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using strange.extensions.mediation.impl;

    public class directViewClickBarra : EventView
    {
        // General Purpose View Mediator code
        public SmoothMoves.BoneAnimation anim;
        public string animName;
        public string idleAnimName;
        public bool playSound = false;
        public string soundName;
        public string secondSoundName;
        public string thirdSoundName;
		
		/// <summary>
		/// When true, a click plays the action then idle clip and does not swim; when false, it
		/// swims without changing the clip.
		/// </summary>
		public bool backToOtherAnimation = false;
        FishTrayView FishTrayView;

        public bool fishtrayOpen = false;

        List<ParticleSystem> systems = new List<ParticleSystem>();

        public void OnEnable()
        {
            // Cleared before refilling so repeated enables do not duplicate entries.
            systems.Clear();
            systems.AddRange(transform.GetComponentsInChildren<ParticleSystem>());
            EnableEmission(false);
            InputDetectable _Clicked = transform.GetComponent<InputDetectable>();
            _Clicked.dispatcher.AddListener(InputEvent.DOWN, Clicked);
            if (fishtrayOpen)
            {
                FishTrayView = (FishTrayView)FindObjectOfType(typeof(FishTrayView));
            }
			// Unlike the animator lookup, this aspect check runs on every enable, so it follows a
			// screen size change between enables.
			float iPhonew = (float)Screen.width;
			float iPhoneh = (float)Screen.height;
			float aspectRatio = iPhonew/ iPhoneh;
			// 1920x1080 gives 1.78, within 0.1 of 16/9, so isiPhone is true; 1024x768 gives 1.33,
			// near 4/3, so false. A ratio near none of them leaves the previous value.
			if(Mathf.Abs(aspectRatio - (3f /2f)) < 0.1f)
			{
				isiPhone = true;
			}
			else if(Mathf.Abs(aspectRatio - (4f / 3f)) < 0.1f)
			{
				isiPhone = false;
			}
			else if(Mathf.Abs(aspectRatio - (16f / 9f)) < 0.1f)
			{
				isiPhone = true;
			}

        }
        public void OnDisable()
        {
            InputDetectable _Clicked = transform.GetComponent<InputDetectable>();
            _Clicked.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
        }

        void Start()
        {
        }

        public void Clicked(IEvent evt)
        {

            // Only TrayShowing blocks a click here; with fishtrayOpen true and no FishTrayView
            // found, clicks are ignored.
            if ((FishTrayView != null && !FishTrayView.TrayShowing) || fishtrayOpen == false)
            {
                // anim is public and not assigned in this class, so without it only the sounds
                // play.
                if (anim != null)
                {
                    if(backToOtherAnimation)
					{
						StartCoroutine(PlayQueuedAnimations(idleAnimName, animName));
					}
					else
					{
						// swimmingAcross is read by Update on the following frames; PlayFX turns
						// emission on 0.85 s later for 0.4 s.
						swimmingAcross = true;
						StartCoroutine(PlayFX());
					}
                }
                if (playSound)
                {
                    SoundEventData mainSoundEventData = new SoundEventData(soundName, () => {  }, -1, "SoundFX");	
                    GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, mainSoundEventData);
                    // The third sound is chained through the second's callback, so it goes out
                    // only when the second is dispatched and its name is non-empty.
                    if (secondSoundName != "" && secondSoundName != null)
                    {                
                        SoundEventData secondSoundEventData = new SoundEventData(secondSoundName, () => { if (thirdSoundName != "" && thirdSoundName != null) { SoundEventData thirdSoundEventData = new SoundEventData(thirdSoundName, () => {  }, -1, "SoundFX"); GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, thirdSoundEventData); } }, -1, "SoundFX");
                        GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, secondSoundEventData);
                    }
                }
            }
        }

		//stuff for making the colobbus monsters move
		bool swimmingAcross = false;
		bool crossedBorder = false;
		
		public void Update()
		{
			
			if(swimmingAcross)
			{
				float endPosition = 0f;
				float startPosition = 0f;
				if(isiPhone)
				{
					startPosition = 2776f;
					endPosition = -750f;
				}
				else
				{
					startPosition = 2600f;
					endPosition = -500f;
				}
					
				// Uses world position, so the bounds below are world x values, at 1015 units per
				// second.
				gameObject.transform.position += new Vector3(1015f * Time.deltaTime, 0f, 0f);
				
				// On isiPhone the object jumps from past 2776 to -750, then travels about 1629
				// units (≈1.6 s) to the stop.
				if(gameObject.transform.position.x > startPosition)
				{
					crossedBorder = true;
					gameObject.transform.position = new Vector3(endPosition, gameObject.transform.position.y, gameObject.transform.position.z);
				}
				else if(crossedBorder)
				{
					// Tests against 879 but snaps to 879.5, and only after the wrap because
					// crossedBorder gates it.
					if(gameObject.transform.position.x > 879f)
					{
						swimmingAcross = false;
						crossedBorder = false;
						gameObject.transform.position = new Vector3(879.5f, gameObject.transform.position.y, gameObject.transform.position.z);
					}
				}
			}
		}

        IEnumerator PlayFX()
        {
            yield return new WaitForSeconds(0.85f);
            EnableEmission(true);
            yield return new WaitForSeconds(0.4f);
            EnableEmission(false);
        }

        void EnableEmission(bool _v)
        {           
            foreach (ParticleSystem ps in systems)
            {
                ps.enableEmission = _v;
            }
        }
        IEnumerator PlayQueuedAnimations(string idleAnim, string actionAnim)
        {
            anim.Play(actionAnim);
            // Waits the clip's length so the idle clip starts as the action clip ends.
            yield return new WaitForSeconds(anim[actionAnim].length);
            anim.Stop(actionAnim);
            anim.Play(idleAnim);
        }
		
		/// <summary>
		/// Set only by the aspect check in OnEnable and read by Update.
		/// </summary>
		bool isiPhone = false;
    }
}
