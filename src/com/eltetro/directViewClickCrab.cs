/*
 * Drives a SmoothMoves bone-animated crab on press: it plays a clip, either chained into an idle
 * clip or with a timed particle burst, and can dispatch up to three chained sounds. OnEnable
 * collects child particle systems, subscribes Clicked to the DOWN event and registers a
 * user-trigger handler on the animation; OnDisable undoes both. The trigger handler plays a
 * scuttle sound whenever a frame tagged for it fires.
 */
namespace com.eltetro
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using strange.extensions.mediation.impl;

    public class directViewClickCrab : EventView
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
            systems.Clear();
            systems.AddRange(transform.GetComponentsInChildren<ParticleSystem>());
            EnableEmission(false);
            InputDetectable _Clicked = transform.GetComponent<InputDetectable>();
            _Clicked.dispatcher.AddListener(InputEvent.DOWN, Clicked);
            
            // With fishtrayOpen set, clicks depend on the FishTrayView found here; if none is
            // found, every click is ignored.
            if (fishtrayOpen)
            {
                FishTrayView = (FishTrayView)FindObjectOfType(typeof(FishTrayView));
            }

            // anim is public and dereferenced here, so it must be assigned before the object is
            // enabled.
            anim.RegisterUserTriggerDelegate(UserTrigger);
        }
        public void OnDisable()
        {
            InputDetectable _Clicked = transform.GetComponent<InputDetectable>();
            _Clicked.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
            // Unregistering the same handler keeps disabled crabs from reacting to triggers.
            anim.UnregisterUserTriggerDelegate(UserTrigger);
        }

        void Start()
        {

        }

        public void Clicked(IEvent evt)
        {
            if ((FishTrayView != null && !FishTrayView.TrayVisible && !FishTrayView.TrayShowing) || fishtrayOpen == false)
            {
                if (anim != null)
                {
                    // Stops any running clip so the new one starts from its beginning.
                    anim.Stop();
                    if(backToOtherAnimation)
					{
						// animName is the action clip and idleAnimName plays after it.
						StartCoroutine(PlayQueuedAnimations(idleAnimName, animName));
					}
					else
					{
						anim.Play(animName);
						StartCoroutine(PlayFX());
					}
                }
                if (playSound)
                {
                    SoundEventData mainSoundEventData = new SoundEventData(soundName, () => {  }, -1, "SoundFX");	
                    GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, mainSoundEventData);
                    if (secondSoundName != "" && secondSoundName != null)
                    {                
                        // The second sound is dispatched right after the main one; the third is
                        // dispatched only inside the second's callback, when its name is
                        // non-empty.
                        SoundEventData secondSoundEventData = new SoundEventData(secondSoundName, () => { 
						if (thirdSoundName != "" && thirdSoundName != null) 
						{ SoundEventData thirdSoundEventData = new SoundEventData(thirdSoundName, () => {  }, -1, "SoundFX"); GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, thirdSoundEventData); } }, -1, "SoundFX");
						
                        GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, secondSoundEventData);
                    }
                }
            }
        }

        /// <summary>
        /// Emission turns on 0.85 s after a click and off 0.4 s later; each click runs its own
        /// copy.
        /// </summary>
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
            // Waits exactly the action clip's length before stopping it and starting idle.
            yield return new WaitForSeconds(anim[actionAnim].length);
            anim.Stop(actionAnim);
            anim.Play(idleAnim);
        }
        void UserTrigger(SmoothMoves.UserTriggerEvent userTriggerEvent)
        {
            // Only triggers tagged crabBack play the scuttle sound; other tags are ignored.
            if (userTriggerEvent.tag == "crabBack")
            {
                SoundEventData mainSoundEventData = new SoundEventData("crabscuttle", () => {  }, -1, "SoundFX");	
                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, mainSoundEventData);
            }
        }
    }
}
