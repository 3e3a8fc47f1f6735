/*
 * Makes a left-hand bone-animated figure jump when the board reports a click on the transform
 * named "leftDude". It can also play a configured sound at the same time. It listens to the board
 * context only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using SmoothMoves;

namespace com.eltetro
{
    public class lilDudeLeftView : EventView
    {
        public BoneAnimation leftDude;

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
            // reacting; Stop resets the animation each time the view is enabled.
            GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, Click);
            leftDude.Stop();
        }

        public void OnDisable()
        {
            GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, Click);
        }

        private void Click(IEvent evt)
        {
            // If the event data is not a PayoffEventData, "as" yields null and the next line
            // throws, so every board CLICK must carry one.
            PayoffEventData data = evt.data as PayoffEventData;
            Debug.Log(data.transform.name);
            // Every enabled listener receives each board click, so the transform name is what
            // picks out this figure.
            if(data.transform.name == "leftDude")
            {
                leftDude.Play("left deck hand jump");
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
