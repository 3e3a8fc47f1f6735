/*
 * Reacts to board CLICK events by the name of the clicked part, playing a SmoothMoves bone
 * animation, dispatching sounds on the main context and switching water particles. Clicking the
 * tail arms Update to follow vertical mouse motion, and dragging one way then the other before
 * RELEASE plays a fast tail clip. On the main context's DidContinuePuzzle event it turns off every
 * InputDetectable under it, then turns its own collider and detector back on. Board listeners live
 * from OnEnable to OnDisable, the puzzle listener from Start to OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace com.eltetro
{
    public class OrcaView : EventView
    {
        public SmoothMoves.BoneAnimation anim;
        /// <summary>
        /// Particle systems under the "water particle" child; ToggleParticles switches their
        /// emission together.
        /// </summary>
        private List<ParticleSystem> systems = new List<ParticleSystem>();
        ParticleSystem particles;
        private float lastTap;

        /// <summary>
        /// Set by a tail click, cleared by any other click and by release; Update tracks drags only
        /// while it is true.
        /// </summary>
        private bool tailTouched;
        float timeLastTurn;
        /// <summary>
        /// Current vertical drag direction, "up" or "down"; lastDir holds the one last counted
        /// toward the swipe phases.
        /// </summary>
        string dir;
        string orcaState;
        TailDragPhase tailDragPhase;
        string lastDir;

        /// <summary>
        /// Counts drag directions during a tail drag; reaching SecondDirectionalSwipe triggers the
        /// fast tail clip in the same frame.
        /// </summary>
        enum TailDragPhase
        {
            Begin,
            FirstDirectionalSwipe,
            SecondDirectionalSwipe
        }

        internal void init()
        {
            
        }

        protected override void Start()
        {
            base.Start();

            GameScene.MAIN.contextDispatcher.AddListener("DidContinuePuzzle", DidContinuePuzzle);
        }
        protected override void OnDestroy()
        {
            GameScene.MAIN.contextDispatcher.RemoveListener("DidContinuePuzzle", DidContinuePuzzle);
            base.OnDestroy();
        }
        public void OnEnable()
        {

            
            // Listens on the board context, so clicks from any ClickableView there arrive here;
            // TouchDown filters them by transform name.
            GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, TouchDown);
            GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.RELEASE, Release);


            // Stops any bone animation on enable; needs a child named "water particle" or the next
            // lines throw.
            anim.Stop();
            Transform dad = this.transform.Find("water particle");
            particles = dad.GetComponent<ParticleSystem>();
            systems.Add(dad.GetComponent<ParticleSystem>());
            systems.AddRange(dad.GetComponentsInChildren<ParticleSystem>());
        }
        public void OnDisable()
        {
            GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.RELEASE, Release);
            GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, TouchDown);
        }

        private void DidContinuePuzzle(IEvent payload)
        {
            // GetComponentsInChildren includes this object, so its own detector is switched off
            // here too and then back on below.
            InputDetectable[] inputDetectables = GetComponentsInChildren<InputDetectable>();
            foreach (var d in inputDetectables)
            {
                d.enabled = false;
            }
            GetComponent<Collider>().enabled = true;
            GetComponent<InputDetectable>().enabled = true;
        }
        private void Tap()
        {
            //Get a random type of animation to play
            int clipIndex = UnityEngine.Random.Range(0, GetComponent<Animation>().GetClipCount());
            // Names are collected in iteration order, so clipIndex, drawn from 0 to
            // GetClipCount()-1, picks one of them.
            List<string> aniVar = new List<string>();

            //For each clip in the current animation add the names to a string list
            foreach (AnimationState clip in GetComponent<Animation>())
            {
                aniVar.Add(clip.name);
            }
            //Play the random clip selected above
            GetComponent<Animation>().Play(aniVar[clipIndex]);

            SoundEventData soundEventData = new SoundEventData("orca_name");
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);
        }
        /// <summary>
        /// Clears all tail-drag state so the next press starts counting from Begin.
        /// </summary>
        private void Release(IEvent evt) {
            tailDragPhase = TailDragPhase.Begin;
            lastDir = null;
            dir = null;
            tailTouched = false;
        }

        private void Update()
        {
            if (tailTouched)
            {
                // Mouse Y is the pointer's vertical change this frame; zero leaves dir as it is,
                // so only a change of sign switches it.
                if (dir != "down" && Input.GetAxis("Mouse Y") < 0)
                {
                    timeLastTurn = Time.time;
                    dir = "down";
                }
                if (dir != "up" && Input.GetAxis("Mouse Y") > 0)
                {
                    timeLastTurn = Time.time;
                    dir = "up";
                }

                // Example: drag down then up; "down" moves Begin to FirstDirectionalSwipe, then
                // "up" moves it to SecondDirectionalSwipe.
                if (lastDir != dir && !string.IsNullOrEmpty(dir))
                {
                    lastDir = dir;

                    switch (tailDragPhase)
                    {
                        case TailDragPhase.Begin:
                            tailDragPhase = TailDragPhase.FirstDirectionalSwipe;
                            break;
                        case TailDragPhase.FirstDirectionalSwipe:
                            tailDragPhase = TailDragPhase.SecondDirectionalSwipe;
                            break;
                    }
                }

                // The phase goes back to Begin while lastDir keeps its value, so after down, up a
                // further down counts as the first swipe and a following up plays the fast clip
                // again.
                if (tailDragPhase == TailDragPhase.SecondDirectionalSwipe)
                {
                    anim.Play("tail fast");
                    tailDragPhase = TailDragPhase.Begin;
                }
            }
        }

        void slowTailDown()
        {
            anim.Play("tail slow");
                orcaState = "slow";
        }

        void ToggleParticles(bool _enableEmission) {
            foreach(ParticleSystem particleSystem in systems) {
                particleSystem.enableEmission = _enableEmission;
            }
        }

        /// <summary>
        /// Started by the blowhole branch; emission is switched off 1.1 s after being switched on.
        /// </summary>
        IEnumerator KillParticles() {
            yield return new WaitForSeconds(1.1f);
            ToggleParticles(false);
        }

        private void TouchDown(IEvent evt)
        {
            // Every click resets the tail phase and disarms tail tracking; only the tail branch
            // arms it again.
            tailDragPhase = TailDragPhase.Begin;
            tailTouched = false;

            // Expects a PayoffEventData payload, as ClickableView sends; any other type leaves
            // data null.
            PayoffEventData data = evt.data as PayoffEventData;
            Debug.Log(data.transform.name);

            // Each branch matches one part name; a name matching none does nothing beyond the
            // reset above.
            if (data.transform.name == "top")
            {
                anim.Play("top fin");

                SoundEventData soundEventData = new SoundEventData("dorsal", () => { });
                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);
                ToggleParticles(false);
            }

            if (data.transform.name == "tail")
            {
                anim.Play("tail");

                SoundEventData soundEventData = new SoundEventData("orca_fluke");
                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);

                Debug.Log("DORSAL");
                ToggleParticles(false);
                tailTouched = true;
            }
            if (data.transform.name == "mouth")
            {
                anim.Play("mouth");
                ToggleParticles(false);
            }
            if (data.transform.name == "eye")
            {
                anim.Play("blink");
                ToggleParticles(false);
            }
            if (data.transform.name == "blowhole")
            {
                anim.Play("blowhole");

                // The blowhole branch alone turns emission on, then schedules it off again through
                // KillParticles.
                SoundEventData soundEventData = new SoundEventData("orca_blowhole")
                {
                    Volume = 1.5f
                };
                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);

                SoundSubmarine.PlaySound("blowhole");
                ToggleParticles(true);
                StartCoroutine(KillParticles());
            }
            if (data.transform.name == "flippers")
            {
                anim.Play("front flippers");

                SoundEventData soundEventData = new SoundEventData("orca_back_flipper");
                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);


                Debug.Log("ORCA STEER");
                ToggleParticles(false);
            }
           
        }
    }
}
