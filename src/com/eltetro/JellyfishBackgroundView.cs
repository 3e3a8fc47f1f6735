/*
 * Moves the object around a circle centred on its starting local position. Start picks a random
 * radius and angular speed once, and each physics step sets the position from the elapsed game
 * time.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using com.eltetro.signals;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace com.eltetro {
    public class JellyfishBackgroundView : EventView
    {
        private Quaternion rotation;
        private float circleSpeed = .5f;
        private float circleSize;
        Vector3 initPos;
        
        public JellyfishBackgroundView()
        {
        }

        internal void init()
        {
            
        }
        
        protected override void Start()
        {
            initPos = transform.localPosition;
            circleSize = Random.Range(600f, 1200f);
            // A negative speed reverses the direction of travel. For example, a speed of 0.1
            // completes one lap about every 63 seconds (2π/0.1).
            circleSpeed = Random.Range(-0.2f, 0.2f);
        }
        
        private void FixedUpdate()
        {
            // At time zero sin is 0 and cos is 1, so the object starts one radius above initPos.
            float x = Mathf.Sin(Time.time*circleSpeed)*circleSize;
            float y = Mathf.Cos(Time.time*circleSpeed)*circleSize;
            transform.localPosition = new Vector3(initPos.x+x, initPos.y+y, initPos.z);
        }
    }
}
