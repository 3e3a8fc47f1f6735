/*
 * Runs a Spine skeleton that idles at a slowed time scale and plays its tap animation at normal
 * speed when touched. Start plays the spawn sequence once. The touch handler, registered in
 * OnEnable on the sibling InputDetectable's dispatcher, repeats the tap sequence. Either case can
 * dispatch a sound through the main context dispatcher.
 */
namespace com.eltetro
{
    using strange.extensions.mediation.impl;
    using UnityEngine;
    using Spine;

    public class OctopusShellView : EventView
    {
        [SerializeField]
        private SkeletonDataAsset skeletonData;

        [Header("Animations")]
        [SpineAnimation("", "skeletonData")]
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
            // With spawnWithTapAnimation set, tap plays once at time scale 1 and idle is queued to
            // loop after it. The queued entry's Start handler drops the time scale to 0.05, so
            // only idle runs slowed.
            if (this.spawnWithTapAnimation)
            {
                skeleton.timeScale = 1;
                skeleton.state.SetAnimation(0, tap, false);

                TrackEntry entry = skeleton.state.AddAnimation(0, idle, true, 0f);
                entry.Start += delegate(Spine.AnimationState state, int trackIndex) {
                    skeleton.timeScale = 0.05f;
                };
            }
            else
            {
                // Without it, idle starts straight away at 0.05, one twentieth of normal speed.
                skeleton.timeScale = 0.05f;
                skeleton.state.SetAnimation(0, idle, true);
            }

            // A null or empty sound name skips the sound event.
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
            // Speed is restored before tap so the tap plays at full rate. Each touch attaches a
            // fresh Start handler to a newly queued idle entry, which slows the skeleton again.
            skeleton.timeScale = 1;
            skeleton.state.SetAnimation(0, tap, false);            

            TrackEntry entry = skeleton.state.AddAnimation(0, idle, true, 0f);
            entry.Start += delegate(Spine.AnimationState state, int trackIndex) {
                skeleton.timeScale = 0.05f;
            };

            if (!string.IsNullOrEmpty(this.tapSound))
            {
                SoundEventData soundData = new SoundEventData(this.tapSound, () => {});
                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundData);
            }
        }		
    }	
}
