/*
 * Plays a Spine tap clip followed by a looping idle on track 0, together with the tap sound, at
 * start and on ReloadAnimation. Each press from an InputDetectable on the same object restarts
 * that sequence and also dispatches the voice-over through the main context.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace com.eltetro {
    public class SevenarmView : EventView, IReloadableSpineAnimation
    {
        [SerializeField] private SkeletonDataAsset skeletonData;

        [Header("Animations")]
        [SpineAnimation("", "skeletonData")]
        public string tap;
        [SpineAnimation("", "skeletonData")]
        public string idle;
        [SerializeField] private string tapSound;
        [SerializeField] private string voiceOver;

        protected override void Start()
        {
            base.Start();
            Play();
        }
        private void Play()
        {
            var skeleton = this.GetComponent<SkeletonAnimation>();
            skeleton.state.SetAnimation(0, tap, false);
            // Delay 0 starts idle once tap ends, and loop true keeps it running until the next
            // SetAnimation replaces it.
            skeleton.state.AddAnimation(0, idle, true, 0);
            SoundEventData soundEventData = new SoundEventData(tapSound, () => { });
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);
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
            Play();
        }

        private void TouchDown(IEvent evt)
        {
            // Same sequence as Play, so tap restarts from its first frame even in the middle of
            // the idle loop.
            var skeleton = this.GetComponent<SkeletonAnimation>();
            skeleton.state.SetAnimation(0, tap, false);
            skeleton.state.AddAnimation(0, idle, true, 0);
            SoundEventData soundEventData = new SoundEventData(tapSound, () => { });
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);

            // The voice-over plays only on a press, never at start or on reload.
            SoundEventData soundEventData2 = new SoundEventData(voiceOver, () => { });
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData2);
        }
    }
}
