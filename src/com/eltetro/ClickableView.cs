/*
 * Turns press and release events from an InputDetectable on the same object into board-wide CLICK
 * and RELEASE interaction events that carry this object's transform. Listeners are added in
 * OnEnable and removed in OnDisable, so a disabled object sends nothing.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace com.eltetro
{
    public class ClickableView : EventView
    {
        
        internal void init()
        {
            
        }
        public void OnEnable()
        {
            InputDetectable detector = transform.GetComponent<InputDetectable>();
            // Without an InputDetectable on this object no listener is added, and the view stays
            // silent.
            if (detector != null)
            {
                detector.dispatcher.AddListener(InputEvent.DOWN, Clicked);
                detector.dispatcher.AddListener(InputEvent.RELEASE, Released);
            }
        }
        public void OnDisable()
        {
            InputDetectable detector = transform.GetComponent<InputDetectable>();
            if (detector != null)
            {
                detector.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
                detector.dispatcher.RemoveListener(InputEvent.RELEASE, Released);
            }
        }
        public void Clicked(IEvent evt)
        {
            InputDetectable detector = transform.GetComponent<InputDetectable>();

            PayoffEventData payoff = new PayoffEventData();
            // Receivers tell which part was pressed from this transform; OrcaView, for example,
            // compares its name.
            payoff.transform = transform;

            GameScene.BOARD.contextDispatcher.Dispatch(InteractionEvent.CLICK, payoff);
        }
        public void Released(IEvent evt)
        {
            InputDetectable detector = transform.GetComponent<InputDetectable>();
            PayoffEventData payoff = new PayoffEventData();
            payoff.transform = transform;
            GameScene.BOARD.contextDispatcher.Dispatch(InteractionEvent.RELEASE, payoff);
        }
      
    }
}
