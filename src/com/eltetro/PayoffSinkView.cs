/*
 * On start, finds the scene object named "foreground0" and enables its collider. That object must
 * exist and carry a Collider.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace com.eltetro {
    public class PayoffSinkView : EventView
    {

        private GameObject water;

        public PayoffSinkView()
        {
        }

        internal void init()
        {
            
        }
        
        protected override void Start()
        {
            water = GameObject.Find("foreground0");
            water.GetComponent<Collider>().enabled = true;
        }

        public void startPayoff()
        {
        }

    }
}
