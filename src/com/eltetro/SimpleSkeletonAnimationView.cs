/*
 * Plays a Spine skeleton's tap animation followed by a looping idle, at spawn and on each touch.
 * Start calls Play, which runs either tap then idle or idle alone, depending on
 * spawnWithTapAnimation. OnEnable and OnDisable add and remove TouchDown on the sibling
 * InputDetectable's dispatcher. Sounds go out as SoundEvent.PLAY on the main context dispatcher
 * and are skipped when the name is null or empty.
 */
namespace com.eltetro
{
    using strange.extensions.mediation.impl;
    using UnityEngine;

    public class SimpleSkeletonAnimationView : EventView
    {
        [SerializeField]
        private SkeletonDataAsset skeletonData;

        [SpineAnimation("", "skeletonData")]
        [Header("Animations")]
        public string tap;
        [SpineAnimation("", "skeletonData")]
        public string idle;

        [SerializeField]
        private string spawnSound;

        [SerializeField]
        private string tapSound;

        [SerializeField]
        private bool spawnWithTapAnimation;

        protected override void Start()
        {
            base.Start();
            this.Play();
        }
        
        private void Play()
        {
            SkeletonAnimation skeleton = this.GetComponent<SkeletonAnimation>();
            if (spawnWithTapAnimation)
            {
                skeleton.state.SetAnimation(0, tap, false);
                // Queues idle on track 0 to loop after the non-looping tap.
                Spine.TrackEntry entry = skeleton.state.AddAnimation(0, idle, true, 0f);
            }
            else
            {
                skeleton.state.SetAnimation(0, idle, true);
            }

            if (!string.IsNullOrEmpty(this.spawnSound))
            {
                SoundEventData soundData = new SoundEventData(this.spawnSound, () => {});
                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundData);
            }
        }
        public void OnEnable()
        {
            InputDetectable inputDetectable = this.transform.GetComponent<InputDetectable>();
            inputDetectable.dispatcher.AddListener(InputEvent.DOWN, this.TouchDown);
        }
        
        public void OnDisable()
        {
            InputDetectable inputDetectable = this.transform.GetComponent<InputDetectable>();
            inputDetectable.dispatcher.RemoveListener(InputEvent.DOWN, this.TouchDown);
        }
        private void TouchDown(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            SkeletonAnimation skeleton = this.GetComponent<SkeletonAnimation>();
            // SetAnimation replaces whatever track 0 is playing, so a touch during tap restarts
            // tap from the beginning and queues idle again. Unlike the octopus shell, this class
            // never changes the time scale.
            skeleton.state.SetAnimation(0, tap, false);
            Spine.TrackEntry entry = skeleton.state.AddAnimation(0, idle, true, 0f);

            if (!string.IsNullOrEmpty(this.tapSound))
            {
                SoundEventData soundData = new SoundEventData(this.tapSound, () => {});
                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundData);
            }
        }
    }

}
