/*
 * Plays a one-shot tap animation that settles into a looping idle and requests the tap sound, both
 * on Start and on each touch. Touches arrive as DOWN events from the object's own InputDetectable,
 * subscribed only while enabled; a touch also plays the voice-over. ReloadAnimation replays the
 * start sequence.
 */
using UnityEngine;
using System;
using strange.extensions.dispatcher.eventdispatcher.api;


namespace com.eltetro
{
    public class BlueSpottedView : strange.extensions.mediation.impl.EventView, IReloadableSpineAnimation
    {
        /// <summary>
        /// Named by the SpineAnimation attributes so the inspector can offer animation names from
        /// this asset.
        /// </summary>
        [SerializeField]
        private SkeletonDataAsset skeletonData;

        // Animations
        [Header("Animations")]
        [SpineAnimation("", "skeletonData")]
        public string tap;
        [SpineAnimation("", "skeletonData")]
        public string idle;

        [SerializeField]
        private string tapSound;
        [SerializeField]
        private string voiceOver;

        protected override void Start()
        {
            base.Start();
            Play();
        }

        private void Play() {
            SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
            // SetAnimation replaces whatever is on track 0, and the looping idle is queued to
            // follow once tap ends.
            skeletonAnimation.state.SetAnimation(0, tap, false);
            skeletonAnimation.state.AddAnimation(0, idle, true, 0f);
            // The empty action is passed as the callback, so nothing runs when the sound finishes.
            SoundEventData tapSoundData = new SoundEventData(tapSound, (Action)(() => { }));
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, tapSoundData);
        }

        public void OnEnable()
        {
            // Requires an InputDetectable on the same object; the listener added here is removed
            // in OnDisable.
            InputDetectable inputDetectable = transform.GetComponent<InputDetectable>();
            inputDetectable.dispatcher.AddListener(InputEvent.DOWN, TouchDown);
        }

        public void OnDisable()
        {
            InputDetectable inputDetectable = transform.GetComponent<InputDetectable>();
            inputDetectable.dispatcher.RemoveListener(InputEvent.DOWN, TouchDown);
        }

        public void ReloadAnimation()
        {
            Play();
        }

        private void TouchDown(IEvent evt)
        {
            SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
            // Restarts the tap sequence even mid-animation, so rapid touches retrigger it each
            // time.
            skeletonAnimation.state.SetAnimation(0, tap, false);
            skeletonAnimation.state.AddAnimation(0, idle, true, 0f);

            SoundEventData tapSoundData = new SoundEventData(tapSound, (Action)(() => { }));
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, tapSoundData);

            SoundEventData voiceOverData = new SoundEventData(voiceOver, (Action)(() => { }));
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, voiceOverData);
        }
    }
}
