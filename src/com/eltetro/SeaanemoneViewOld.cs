/*
 * Runs a sea anemone through pop-up, idle and down animations when its InputDetectable reports a
 * press. The first press sets state to "open" and starts a chain of Invoke calls four seconds
 * apart: pop up, then idle, then down. After that, End sets state to "end".
 */
using UnityEngine;
using strange.extensions.injector;
using strange.extensions.signal;
using gs;
using com.allevex.optimizedscripts;
using com.allevex.playmakerextended;
using GarvaRo.Utils;
using strange.extensions.mediation.impl;


namespace com.eltetro
{
    public class SeaanemoneViewOld : EventView  {

        public SmoothMoves.BoneAnimation anim;
        private string state;

        internal void init()
        {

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
            // Presses are ignored while the sequence runs; once End has set "end", the next press
            // starts it again.
            if (state != "open"){
                state = "open";
                anim.Play("anenome pop up");
                Invoke("Idle", 4f);
            }
        }

        void Idle(){
        Debug.Log("idle");
            anim.Play("sea anenome idle cycle");
            Invoke("Down", 4f);
        }
        void Down(){
        Debug.Log("down");
            anim.Play("anenome down");
            Invoke("End", 4f);
        }
        void End(){
        Debug.Log("end");
            state = "end";
        }
    }

}
