/*
 * Makes a right-hand bone-animated figure play its animation when the board reports a click on the
 * transform named "rightDude". It can also play a configured sound at the same time. It listens to
 * the board context only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using SmoothMoves;

namespace com.eltetro
{
    public class lilDudeRightView : EventView
    {
        public BoneAnimation rightDude;

        private ParticleSystem particles;
        private float lastTap;

        public bool playSound;
        public string soundName;

        internal void init()
        {
        }

        public void OnEnable()
        {
            // Adding the listener here and removing it in OnDisable keeps disabled views from
            // reacting; Stop resets the animation on each enable.
            GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, Click);
            rightDude.Stop();
        }

        public void OnDisable()
        {
            GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, Click);
        }

        private void Click(IEvent evt)
        {
            // Non-PayoffEventData data becomes null here and throws on the next line, so board
            // CLICK events must carry PayoffEventData.
            PayoffEventData data = evt.data as PayoffEventData;
            Debug.Log(data.transform.name);
            // All enabled listeners see each click, so matching the transform name selects this
            // figure.
            if(data.transform.name == "rightDude")
            {
                rightDude.Play("right deck hand");
                // Sound plays only when the inspector flag is set, using soundName with a no-op
                // callback.
                if (playSound) {
                    SoundEventData sData = new SoundEventData(soundName, () => {});
                    GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, sData);
                }
            }
        }
    }
}
