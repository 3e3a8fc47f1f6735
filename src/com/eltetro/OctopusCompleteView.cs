/*
 * Drives a Spine skeleton on track 0. On start the spawn clip plays and idle is queued after it.
 * ReloadAnimation repeats that sequence with sounds, and presses or the DidTouch methods restart
 * idle with the idle sound and a voice-over. Every sound goes to the main context as
 * SoundEvent.PLAY.
 */
using com.eltetro;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace com.eltetro
{
    public class OctopusCompleteView : EventView, IReloadableSpineAnimation
    {

        /// <summary>
        /// Asset the SpineAnimation attributes read to offer valid clip names for spawn and idle in
        /// the inspector.
        /// </summary>
        [SerializeField] private SkeletonDataAsset skeletonData;
        [Header("Animations")]
        [SpineAnimation("", "skeletonData")]
        public string spawn;
        [SpineAnimation("", "skeletonData")]
        public string idle;

        [SerializeField] private string spawnSound;
        [SerializeField] private string idleSound;
        [SerializeField] private string voiceOver;
        [SerializeField] private string idleVoiceOver;

        /// <summary>
        /// Voice-over names for individual body parts, each passed to PlayWithVoiceOver by its
        /// DidTouch method.
        /// </summary>
        [SerializeField] private string tentaclesVoiceOver;
        [SerializeField] private string siphonVoiceOver;
        [SerializeField] private string eyesVoiceOver;
        [SerializeField] private string mantleVoiceOver;

        protected override void Start()
        {
            base.Start();
            Play();
        }
        /// <summary>
        /// Start-up path; unlike ReloadAnimation it dispatches no sounds and registers no Start
        /// callback on the idle entry.
        /// </summary>
        private void Play()
        {
            var skeleton = this.GetComponent<SkeletonAnimation>();
            skeleton.state.SetAnimation(0, spawn, false);
            // SetAnimation replaces whatever runs on track 0, and AddAnimation with delay 0 queues
            // idle to follow once spawn ends; loop false means idle plays once.
            var entry = skeleton.state.AddAnimation(0, idle, false, 0);
        }

        public void OnEnable()
        {
            var detector = transform.GetComponent<InputDetectable>();
            // Needs an InputDetectable on this GameObject; GetComponent returns null without one
            // and this line then throws.
            detector.dispatcher.AddListener(InputEvent.DOWN, TouchDown);
        }
        public void OnDisable()
        {
            var detector = transform.GetComponent<InputDetectable>();
            detector.dispatcher.RemoveListener(InputEvent.DOWN, TouchDown);
        }

        public void ReloadAnimation()
        {
            var skeleton = this.GetComponent<SkeletonAnimation>();
            skeleton.state.SetAnimation(0, spawn, false);
            // The spawn sound is sent at once with the spawn clip, while the idle sounds wait for
            // the queued entry to begin.
            SoundEventData soundEventData = new SoundEventData(spawnSound, () => { });
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);

            var entry = skeleton.state.AddAnimation(0, idle, false, 0);
            // Start fires when the queued idle entry begins, so the idle voice-over and idle sound
            // play after spawn finishes, not right away.
            entry.Start += delegate (Spine.AnimationState state, int trackIndex)
            {
                SoundEventData soundEventDataIdle = new SoundEventData(idleVoiceOver, () => { });
                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventDataIdle);

                SoundEventData soundEventDataIdleIntro = new SoundEventData(idleSound, () => { });
                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventDataIdleIntro);

            };
        }

        /// <summary>
        /// A press cuts any running clip, restarts idle, then plays the idle sound and the general
        /// voice-over.
        /// </summary>
        private void TouchDown(IEvent evt)
        {
            var skeleton = this.GetComponent<SkeletonAnimation>();
            skeleton.state.SetAnimation(0, idle, false);
            SoundEventData soundEventDataIdleIntro = new SoundEventData(idleSound, () => { });
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventDataIdleIntro);

            SoundEventData soundEventData = new SoundEventData(voiceOver, () => { });
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);
        }

        /// <summary>
        /// Same steps as TouchDown, but the caller chooses the voice-over name.
        /// </summary>
        private void PlayWithVoiceOver(string voiceOverName) {
            var skeleton = this.GetComponent<SkeletonAnimation>();
            skeleton.state.SetAnimation(0, idle, false);
            SoundEventData soundEventDataIdleIntro = new SoundEventData(idleSound, () => { });
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventDataIdleIntro);

            SoundEventData soundEventData = new SoundEventData(voiceOverName, () => { });
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);
        }

        public void DidTouchTentacles() {
            PlayWithVoiceOver(tentaclesVoiceOver);
        }

        public void DidTouchSiphon()
        {
            PlayWithVoiceOver(siphonVoiceOver);
        }

        public void DidTouchEyes()
        {
            PlayWithVoiceOver(eyesVoiceOver);
        }

        public void DidTouchMantle()
        {
            PlayWithVoiceOver(mantleVoiceOver);
        }
    }
}
