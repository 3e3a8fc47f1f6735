/*
 * Plays the idle bone animation at start and switches to a fixed swim-off clip each time the
 * InputDetectable on this object reports a DOWN press, subscribing in OnEnable and unsubscribing
 * in OnDisable.
 */
namespace com.eltetro
{
    using UnityEngine;
    using strange.extensions.mediation.impl;

    public class directViewClickBarracuda : EventView
    {
        // General Purpose View Mediator code
        public SmoothMoves.BoneAnimation anim;
        public string animName;

        public void OnEnable()
        {
            InputDetectable _Clicked = transform.GetComponent<InputDetectable>();
            _Clicked.dispatcher.AddListener(InputEvent.DOWN, Clicked);
        }
        public void OnDisable()
        {
            InputDetectable _Clicked = transform.GetComponent<InputDetectable>();
            _Clicked.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
        }

        void Start()
        {
            // Stopping first clears whatever clip was running before idle starts.
            anim.Stop();
            anim.Play("barracuda_idle");
        }

        public void Clicked(IEvent evt)
        {
            anim.Stop();
            anim.Play("barracuda_swim_off");

        }
    }
}
