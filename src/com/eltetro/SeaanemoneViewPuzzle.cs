/*
 * Runs a sea anemone through pop-up, idle and down animations when the board's shared context
 * dispatcher sends a CLICK on its hit area. Invoke calls four seconds apart move from pop up to
 * idle to down. End then marks the state "end" so that a later click can restart the sequence.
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
    public class SeaanemoneViewPuzzle : EventView  {

        public SmoothMoves.BoneAnimation anim;
        private string state;

        internal void init()
        {

        }

        public void OnEnable()
        {
            GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, Click);
        }

        public void OnDisable()
        {
            GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, Click);
        }

        void Click(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // Every board click reaches this listener, so evt.data must be a PayoffEventData. Only
            // a transform named "anemoneHit" starts the sequence, and only while state is not
            // already "open".
            var evtData = evt.data as PayoffEventData;
            Debug.Log(evtData.transform.name);
            if (evtData.transform.name == "anemoneHit") {
                Debug.Log("Clicki Clicki");
                if (state != "open"){
                    state = "open";
                    anim.Play("anenome pop up");
                    Invoke("Idle", 4f);
                }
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
