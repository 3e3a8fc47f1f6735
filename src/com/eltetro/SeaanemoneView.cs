/*
 * Plays a looping idle animation on a sea anemone and switches to the down animation when the
 * object's InputDetectable reports a press. The listener is added in OnEnable and removed in
 * OnDisable, so the object must carry an InputDetectable.
 */
using UnityEngine;
using strange.extensions.injector;
using strange.extensions.signal;

namespace com.eltetro
{
    public class SeaanemoneView : strange.extensions.mediation.impl.EventView  {

        public SmoothMoves.BoneAnimation anim;
        public float fadeDuration = 0.5f;

        internal void init()
        {

        }
        void Start()
        {
            anim.Play("NEW sea anenome idle cycle");
        }
        public void OnEnable()
        {
            InputDetectable detectable = transform.GetComponent<InputDetectable>();

            detectable.dispatcher.AddListener(InputEvent.DOWN, Clicked);
        }

        public void OnDisable()
        {
            InputDetectable detectable = transform.GetComponent<InputDetectable>();
            detectable.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
        }

        public void Clicked(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {

            anim.Stop("NEW sea anenome idle cycle");
            anim.Play("anenome down NEW");

        }
    }

}
