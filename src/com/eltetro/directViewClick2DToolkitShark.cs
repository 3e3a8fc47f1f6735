/*
 * Makes a tk2d-animated sprite react to a press by restarting a clip, firing a timed particle
 * burst, dispatching up to three chained sounds and sliding the object right until it wraps and
 * settles at a fixed x. Awake caches the child animator and plays the clip; OnEnable collects
 * child particle systems, turns emission off and subscribes Clicked to the DOWN event; OnDisable
 * unsubscribes and drops the completion callback. Clicked sets swimmingAcross, which Update then
 * advances each frame using one fixed set of bounds.
 */
namespace com.eltetro
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using strange.extensions.mediation.impl;

    public class directViewClick2DToolkitShark : EventView
    {
        // General Purpose View Mediator code
        tk2dSpriteAnimator anim;
        public string animName;
        public string idleAnimName;
        public bool playSound = false;
        public string soundName;
        public string secondSoundName;
        public string thirdSoundName;
        public bool backToOtherAnimation = false;
        FishTrayView FishTrayView;
		
        /// <summary>
        /// When true, a click counts only if a FishTrayView was found in OnEnable and the tray is
        /// neither visible nor showing.
        /// </summary>
        public bool fishtrayOpen = false;

        public bool dolphinAnimation = false;
        /// <summary>
        /// Assigned only in Awake when dolphinAnimation is true; the completion callback restores
        /// it.
        /// </summary>
        Vector3 oldDolphinPos;

        List<ParticleSystem> systems = new List<ParticleSystem>();

        public void OnEnable()
        {
            // Clearing before refilling keeps re-enables from stacking duplicate entries.
            systems.Clear();
            systems.AddRange(transform.GetComponentsInChildren<ParticleSystem>());
            EnableEmission(false);
            InputDetectable _Clicked = transform.GetComponent<InputDetectable>();
            // Requires an InputDetectable on this object; the same listener is removed in
            // OnDisable.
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
            // Awake does not run again on re-enable, so the handler is restored only by the next
            // click.
            anim.AnimationCompleted = null;
        }
        void Awake()
        {
            // Awake runs before OnEnable and OnDisable, so anim is ready before either touches it.
            anim = gameObject.GetComponentInChildren<tk2dSpriteAnimator>();
            anim.Play(animName);
            anim.AnimationCompleted = HitCompleteDelegate;//I had to add this with the "HitCompleteDelegate" stuff to play animation frame by frame
            if(dolphinAnimation)
            {
                oldDolphinPos = new Vector3(-266.0283f, -93.18f, 0f);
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
            // fishtrayOpen false lets every click through; otherwise a null FishTrayView or a
            // visible or showing tray blocks it.
            if ((FishTrayView != null && !FishTrayView.TrayVisible && !FishTrayView.TrayShowing) || fishtrayOpen == false)
            {
                if (anim != null)
                {
                    // Stop then Play restarts the clip from its first frame on every click.
                    anim.Stop();
                    anim.Play(animName);
                    if(dolphinAnimation)
                    {
                        gameObject.transform.localPosition = new Vector3(-228.9f, -141.91f, 0f);
                    }
                    anim.AnimationCompleted = HitCompleteDelegate;//I had to add this with the "HitCompleteDelegate" code to play animation frame by frame
                    // Emission turns on 0.85 s after the click and off 0.4 s later; overlapping
                    // clicks run separate coroutines.
                    StartCoroutine(PlayFX());
                    swimmingAcross = true;
                }
                if (playSound)
                {
                    // The second sound is dispatched right after the main one; the third is
                    // dispatched only from the second sound's callback, and only when its name is
                    // non-null and non-empty.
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
		
		public void Update()
		{
			
			if(swimmingAcross)
			{
				// Moves right 1015 units per second in local space; at 60 fps that is about 16.9
				// units a frame.
				gameObject.transform.localPosition += new Vector3(1015f * Time.deltaTime, 0f, 0f);
				
				// Past 1100 the object jumps to -2178.995 and the return leg begins; from there to
				// -818.9 is about 1360 units, roughly 1.34 s.
				if(gameObject.transform.localPosition.x > 1100f)
				{
					crossedBorder = true;
					gameObject.transform.localPosition = new Vector3(-2178.995f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
				}
				else if(crossedBorder)
				{
					// Checked only after the wrap, so the outward leg is not stopped early.
					if(gameObject.transform.localPosition.x > -818.9f)
					{
						swimmingAcross = false;
						crossedBorder = false;
						// Snapping to the exact stop x removes the last frame's overshoot.
						gameObject.transform.localPosition = new Vector3(-818.9f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
					}
				}
			}
		}
    }
}
