/*
 * Makes a SmoothMoves bone-animated creature react to taps raised by the InputDetectable on the
 * same object. OnEnable gathers the child particle systems, turns their emission off, subscribes
 * Clicked and finds the fish tray if fishtrayOpen is set; OnDisable unsubscribes. Each accepted
 * tap either queues the action clip back to idle or starts a swim that Update drives, with PlayFX
 * adding a timed particle burst. Sounds are dispatched through GameScene.MAIN's context dispatcher
 * whichever mode runs. Clicked and Update share the swimmingAcross and crossedBorder flags.
 */
namespace com.eltetro
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using strange.extensions.mediation.impl;

    /// <summary>
    /// SmoothMoves shark: either plays the action clip then returns to idle, or swims across in
    /// world space with a particle burst.
    /// </summary>
    public class directViewClickShark : EventView
    {
        // General Purpose View Mediator code
        public SmoothMoves.BoneAnimation anim;
        public string animName;
        public string idleAnimName;
        public bool playSound = false;
        public string soundName;
        public string secondSoundName;
        public string thirdSoundName;
		
		public bool backToOtherAnimation = false;
        FishTrayView FishTrayView;

        public bool fishtrayOpen = false;

        List<ParticleSystem> systems = new List<ParticleSystem>();

        public void OnEnable()
        {
            // Cleared first so re-enabling does not collect the same particle systems twice.
            systems.Clear();
            systems.AddRange(transform.GetComponentsInChildren<ParticleSystem>());
            // Emission stays off except during the burst in PlayFX.
            EnableEmission(false);
            InputDetectable _Clicked = transform.GetComponent<InputDetectable>();
            _Clicked.dispatcher.AddListener(InputEvent.DOWN, Clicked);
            // Without fishtrayOpen, FishTrayView stays null and only the fishtrayOpen == false
            // test in Clicked lets taps through.
            if (fishtrayOpen)
            {
                FishTrayView = (FishTrayView)FindObjectOfType(typeof(FishTrayView));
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

            // Only TrayShowing blocks a tap; a visible but settled tray does not.
            if ((FishTrayView != null && !FishTrayView.TrayShowing) || fishtrayOpen == false)
            {
                if (anim != null)
                {
                    // backToOtherAnimation picks the mode, so the queued animation runs with no
                    // swim or particles.
                    if(backToOtherAnimation)
					{
						StartCoroutine(PlayQueuedAnimations(idleAnimName, animName));
					}
					else
					{
						// The swim mode never plays animName; the animation is left as it is.
						swimmingAcross = true;
						// PlayFX waits 0.85 s, then lets the particles emit for 0.4 s.
						StartCoroutine(PlayFX());
					}
                }
                if (playSound)
                {
                    SoundEventData mainSoundEventData = new SoundEventData(soundName, () => {  }, -1, "SoundFX");	
                    GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, mainSoundEventData);
                    if (secondSoundName != "" && secondSoundName != null)
                    {                
                        // The third sound is dispatched from the second sound's completion
                        // callback, so it plays only after the second and never when no second
                        // name is set.
                        SoundEventData secondSoundEventData = new SoundEventData(secondSoundName, () => { 
						if (thirdSoundName != "" && thirdSoundName != null) 
						{ SoundEventData thirdSoundEventData = new SoundEventData(thirdSoundName, () => {  }, -1, "SoundFX"); GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, thirdSoundEventData); } }, -1, "SoundFX");
                        GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, secondSoundEventData);
                    }
                }
            }
        }

		//stuff for making the colobbus monsters move
		bool swimmingAcross = false;
		/// <summary>
		/// Set only by the wrap, so the stop test at 879 applies just on the return leg; without it
		/// the swim would end the first time x passed 879.
		/// </summary>
		bool crossedBorder = false;
		
		public void Update()
		{
			if(swimmingAcross)
			{
				// Moves 1015 world units per second. It wraps from beyond 2600 to -500, then rests
				// at 879.5 once past 879.
				gameObject.transform.position += new Vector3(1015f * Time.deltaTime, 0f, 0f);
				
				// Example from rest at 879.5: about (2600 - 879.5) / 1015 ≈ 1.7 s to pass 2600 and
				// wrap to -500, then 1379 / 1015 ≈ 1.36 s back to the rest point.
				if(gameObject.transform.position.x > 2600f)
				{
					crossedBorder = true;
					gameObject.transform.position = new Vector3(-500f, gameObject.transform.position.y, gameObject.transform.position.z);
				}
				else if(crossedBorder)
				{
					if(gameObject.transform.position.x > 879f)
					{
						swimmingAcross = false;
						// Reset here so the next tap runs a full lap with a fresh wrap.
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
            // anim[actionAnim] looks the clip up by name, so a name anim does not know fails at
            // the wait below.
            anim.Play(actionAnim);
            // Waits for the action clip's length before returning to idle.
            yield return new WaitForSeconds(anim[actionAnim].length);
            anim.Stop(actionAnim);
            anim.Play(idleAnim);
        }
    }
}
