/*
 * Makes a tk2d-animated sprite react to a press by replaying a clip, firing a short particle
 * burst, dispatching up to three sounds and sliding the object right until it wraps round and
 * settles at a fixed x. Awake caches the child animator, starts the clip and picks one of two sets
 * of wrap bounds from the screen aspect ratio. OnEnable gathers child particle systems and
 * subscribes Clicked to the InputDetectable's DOWN event, which OnDisable removes. Clicked sets
 * swimmingAcross, which Update reads every frame to move the object, and the clip-completed
 * callback can return to the idle clip.
 */
namespace com.eltetro
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using strange.extensions.mediation.impl;

    public class directViewClick2DToolkitRay : EventView
    {
        // General Purpose View Mediator code
        tk2dSpriteAnimator anim;
        public string animName;
        public string idleAnimName;
        public bool playSound = false;
        public string soundName;
        public string secondSoundName;
        public string thirdSoundName;
        /// <summary>
        /// When true, the clip-completed callback switches to idleAnimName and, with
        /// dolphinAnimation, puts the object back at oldDolphinPos.
        /// </summary>
        public bool backToOtherAnimation = false;
        FishTrayView FishTrayView;

        /// <summary>
        /// When true, clicks are ignored unless a FishTrayView was found in OnEnable and it is
        /// neither visible nor showing.
        /// </summary>
        public bool fishtrayOpen = false;

        public bool dolphinAnimation = false;
        /// <summary>
        /// Set only in Awake when dolphinAnimation is true; otherwise it stays the zero vector.
        /// </summary>
        Vector3 oldDolphinPos;

        List<ParticleSystem> systems = new List<ParticleSystem>();

        public void OnEnable()
        {
            // Clearing first keeps the list from gaining duplicates each time the object is
            // re-enabled.
            systems.Clear();
            systems.AddRange(transform.GetComponentsInChildren<ParticleSystem>());
            // Emission starts off so particles show only during the PlayFX window.
            EnableEmission(false);
            InputDetectable _Clicked = transform.GetComponent<InputDetectable>();
            // Needs an InputDetectable on this same object; OnDisable removes exactly this
            // listener.
            _Clicked.dispatcher.AddListener(InputEvent.DOWN, Clicked);
            
            if (fishtrayOpen)
            {
                FishTrayView = (FishTrayView)FindObjectOfType(typeof(FishTrayView));
            }
        }
        public void OnDisable()
        {
            InputDetectable _Clicked = transform.GetComponent<InputDetectable>();
            _Clicked.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
            // Awake runs once per object, so after a re-enable the completion handler returns only
            // when the next click reassigns it.
            anim.AnimationCompleted = null;
        }
        void Awake()
        {
            // Unity calls Awake before OnEnable, so anim is set before any click or OnDisable can
            // use it.
            anim = gameObject.GetComponentInChildren<tk2dSpriteAnimator>();
            anim.Play(animName);
            anim.AnimationCompleted = HitCompleteDelegate;//I had to add this with the "HitCompleteDelegate" stuff to play animation frame by frame
            if(dolphinAnimation)
            {
                oldDolphinPos = new Vector3(-266.0283f, -93.18f, 0f);
            }
            float iPhonew = (float)Screen.width;
            float iPhoneh = (float)Screen.height;
            float aspectRatio = iPhonew / iPhoneh;
            // Sets isiPhone from the aspect ratio within 0.1: 1920x1080 gives 1.78, near 16/9, so
            // true; 1024x768 gives 1.33, near 4/3, so false. A ratio near none of the three leaves
            // the field false.
            if(Mathf.Abs(aspectRatio - (3f / 2f)) < 0.1f)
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
        //I had to add this with the "HitCompleteDelegate" code to play animation frame by frame
        void HitCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
        {
            if(backToOtherAnimation)
            {
                anim.Play(idleAnimName);
                if(dolphinAnimation)
                {
                    transform.localPosition = oldDolphinPos;
                }
            }
        }
        public void Clicked(IEvent evt)
        {
            // With fishtrayOpen false the click always passes; with it true, a missing
            // FishTrayView or an open or opening tray swallows the click.
            if ((FishTrayView != null && !FishTrayView.TrayVisible && !FishTrayView.TrayShowing) || fishtrayOpen == false)
            {
                if (anim != null)
                {
                    // Stopping first restarts the clip from its beginning even if it is already
                    // playing.
                    anim.Stop();
                    anim.Play(animName);
                    if(dolphinAnimation)
                    {
                        gameObject.transform.localPosition = new Vector3(-228.9f, -141.91f, 0f);
                    }
                    anim.AnimationCompleted = HitCompleteDelegate;//I had to add this with the "HitCompleteDelegate" code to play animation frame by frame
                    // Each click starts its own coroutine, so rapid clicks interleave their on and
                    // off switches.
                    StartCoroutine(PlayFX());
                    swimmingAcross = true;
                }
                if (playSound)
                {
                    // The main sound goes out on every passing click with playSound set; the
                    // second follows at once, and the third only from inside the second sound's
                    // callback and only if its name is non-empty.
                    SoundEventData mainSoundEventData = new SoundEventData(soundName, () => {  }, -1, "SoundFX");	
                    GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, mainSoundEventData);
                    if (secondSoundName != "" && secondSoundName != null)
                    {                
                        SoundEventData secondSoundEventData = new SoundEventData(secondSoundName, () => { if (thirdSoundName != "" && thirdSoundName != null) { SoundEventData thirdSoundEventData = new SoundEventData(thirdSoundName, () => {  }, -1, "SoundFX"); GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, thirdSoundEventData); } }, -1, "SoundFX");
                        GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, secondSoundEventData);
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

		//stuff for making the colobbus monsters move
		bool swimmingAcross = false;
		bool crossedBorder = false;
		bool isiPhone = false;
		
		
		public void Update()
		{
			
			// Moves at 1015 units per second in local x; past startPosition it jumps to
			// endPosition and sets crossedBorder, then snaps to x = 8 and stops once it passes 8.
			// On isiPhone the return leg from -2307 to 8 takes about 2315 / 1015 ≈ 2.3 s.
			if(swimmingAcross)
			{
				float endPosition = 0f;
				float startPosition = 0f;
				if(isiPhone)
				{
					startPosition = 1020f;
					endPosition = -2307f;
				}
				else
				{
					startPosition = 400f;
					endPosition = -2178.995f;
				}
					
				
				gameObject.transform.localPosition += new Vector3(1015f * Time.deltaTime, 0f, 0f);
				
				// crossedBorder makes the stop at 8 apply only after the wrap, so the outward leg
				// runs to the wrap point.
				if(gameObject.transform.localPosition.x > startPosition)
				{
					crossedBorder = true;
					gameObject.transform.localPosition = new Vector3(endPosition, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
				}
				else if(crossedBorder)
				{
					if(gameObject.transform.localPosition.x > 8f)
					{
						swimmingAcross = false;
						crossedBorder = false;
						// Snapping removes the overshoot past 8 left by a frame-sized step.
						gameObject.transform.localPosition = new Vector3(8f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
					}
				}
			}
		}
    }
}
