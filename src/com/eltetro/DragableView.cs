/*
 * Forwards drag movement from an InputDetectable on the same object to the board context as
 * InteractionEvent.UPDATE, with the current touch as payload. It subscribes on enable,
 * unsubscribes on destroy, and dispatches only when the touch position has changed since the last
 * one sent.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace com.eltetro
{
    public class DragableView : EventView
    {
        /// <summary>
        /// Last touch forwarded; its position is the baseline that filters out updates with no
        /// movement.
        /// </summary>
        InputTouch _previousTouch;

        internal void init()
        {

        }
        public void OnEnable()
        {
            InputDetectable detector = transform.GetComponent<InputDetectable>();

            if (detector != null)
            {
                detector.dispatcher.AddListener(InputEvent.UPDATE, Updated);
            }
        }
        public void OnDestroy()
        {
            InputDetectable detector = transform.GetComponent<InputDetectable>();
            if (detector != null)
            {
                detector.dispatcher.RemoveListener(InputEvent.UPDATE, Updated);
            }
        }

        public void Updated(IEvent evt)
        {
            InputDetectable detector = transform.GetComponent<InputDetectable>();
            InputTouch touch = detector.Touch;

            // Example: two updates at the same position give one dispatch; later updates are
            // skipped until the position differs from the stored one.
            if (!touch.position.Equals(_previousTouch.position))
            {
                GameScene.BOARD.contextDispatcher.Dispatch(InteractionEvent.UPDATE, touch);
                _previousTouch = touch;
            }
        }
    }
}
