/*
 * An EventView that dispatches SoundEvent.PLAY with soundName on the main scene's context
 * dispatcher in two cases. It does so when the InputDetectable on the same object reports a DOWN
 * while this view is enabled. It also does so when ReloadAnimation is called through
 * IReloadableSpineAnimation and playOnPreloadItemRelocate is set.
 */
using UnityEngine;
using UnityEngine.Events;

using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;

namespace com.eltetro
{
	public class PlaySound : EventView, IReloadableSpineAnimation
	{
		/// <summary>
		/// The only value is TouchDown, which is also the default, so the touch check in TouchDown
		/// always passes.
		/// </summary>
		public enum Method
		{
			TouchDown
		}

		[SerializeField]
		private Method method;

        [SerializeField]
        private bool playOnPreloadItemRelocate;

        [SerializeField]
        private string soundName;

        protected override void Start()
        {
            base.Start();
        }

        public void OnEnable()
        {
            // Requires an InputDetectable on this object; it is looked up again on each enable and
            // disable instead of being cached.
            InputDetectable inputDetectableToListen = GetComponent<InputDetectable>();

            inputDetectableToListen.dispatcher.AddListener(InputEvent.DOWN, TouchDown);
        }

        public void OnDisable()
        {
            InputDetectable inputDetectableToListen = GetComponent<InputDetectable>();

            inputDetectableToListen.dispatcher.RemoveListener(InputEvent.DOWN, TouchDown);
        }

        public void ReloadAnimation()
        {
            // Relocation only triggers a sound when the inspector flag is set; touch playback is
            // unaffected.
            if(playOnPreloadItemRelocate)
            {
                SoundEventData soundEventData = new SoundEventData(soundName, () => { });

                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);
            }
        }

        private void TouchDown(IEvent evt)
        {
            if (method == Method.TouchDown)
            {

                // Dispatched with an empty completion callback.
                SoundEventData soundEventData = new SoundEventData(soundName, () => { });

                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);
            }
        }
    }
}
