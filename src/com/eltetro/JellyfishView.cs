/*
 * Drives a jellyfish that bobs up and down around its spawn point, caps its rigidbody speed and
 * tracks a smoothed per-frame velocity. A small state machine (IDLE, MOVING, MOVED) decides when
 * the jelly asks the board to paint it with a PAINT event and when a child named "Paint" is
 * removed. Start must run before Update, because it fills in the dispatcher, the input component
 * and the spawn point that Update and Paint rely on.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using com.eltetro.signals;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections.Generic;

namespace com.eltetro {

    public class JellyfishView : View
    {
        private enum State { IDLE, MOVED, MOVING };

        public Vector2 offPos;

        public List<Material> colorMaterial;
        public int currentMaterialIndex;

        public float animationTime;
        private Draggable draggable;

        public Vector3 initPos;
        State viewState;

        public int dir;
        public float speed;

        public bool isEnabled;

        public float maxY;

        private InputDetectable input;

        private float idleTime = 0f;
        private float vsense = .6f;

        private Vector3 prevPos;
        private Vector3 avgVelo;

        public bool isBackgroundJelly = false;

        public IEventDispatcher dispatcher;

        public JellyfishView()
        {
        }

        protected override void Start()
        {
            base.Start();
            dispatcher = GameScene.BOARD.contextDispatcher;
            input = this.transform.GetComponent<InputDetectable>();
            initPos = this.transform.position;
            viewState = State.IDLE;
        }

        void OnEnable() {
        }

        void OnDisable() {
        }

        protected override void OnDestroy()
        {
        }

        [PostConstruct]
        public void init()
        {
        }

        void AnimateIn() {
            // Only enabled jellies tween back to initPos over animationTime and become visible.
            // Setting Go.defaultEaseType changes the default for every later tween that relies on
            // it, not just this one.
            if (isEnabled) {
                Go.defaultEaseType = GoEaseType.SineOut;
                this.transform.positionTo(animationTime, initPos);
                GetComponent<Renderer>().enabled = true;
            }
        }

        void OnCollisionEnter(Collision collision) {
            viewState = State.MOVING;
            Paint();
        }

        void Update() {
            float maxSpeed = 2000f;
            if (this.GetComponent<Rigidbody>().velocity.magnitude > maxSpeed) {
                // This scales the velocity down to length 2000 and keeps its direction. For
                // example, a magnitude of 4000 is multiplied by 0.5.
                this.GetComponent<Rigidbody>().velocity *= maxSpeed/GetComponent<Rigidbody>().velocity.magnitude;
            }

            // The jelly returns to IDLE only when it is nearly still on both x and y and its state
            // is neither MOVING nor MOVED.
            if (Mathf.Abs(this.GetComponent<Rigidbody>().velocity.x) < .1f && Mathf.Abs(this.GetComponent<Rigidbody>().velocity.y) < .1f && viewState != State.MOVING && viewState != State.MOVED) {
                viewState = State.IDLE;
            }

            // The bob direction flips once the vertical offset from initPos exceeds maxY either
            // way. The step is speed units per frame, so the frame rate sets how fast the jelly
            // bobs.
            if (this.transform.position.y > initPos.y + maxY || this.transform.position.y < initPos.y - maxY) {
                dir*=-1;
            }

            transform.position += Vector3.up*speed*dir;

            if (viewState == State.MOVED) {
                // In MOVED the jelly waits until Time.time is more than 4 seconds past idleTime.
                // It then tweens home over 1 second, switches to MOVING and asks to be painted
                // again.
                if (Time.time - idleTime > 4) {
                    idleTime = 0f;
                    Go.defaultEaseType = GoEaseType.SineOut;
                    this.transform.positionTo(1f, initPos);
                    viewState = State.MOVING;
                    Paint();
                }
            }   
            else if (viewState == State.IDLE) {
                Transform paint = this.transform.Find("Paint");
                if (paint) {
                    // The child is detached before Destroy because Destroy only takes effect at
                    // the end of the frame. Detaching stops transform.Find from returning it again
                    // in the meantime.
                    paint.transform.parent = null;
                    Destroy(paint.gameObject);
                }
            }

            Vector3 velo = transform.position-prevPos;
            // This is an exponential moving average that gives the latest frame's displacement a
            // weight of 0.6. For example, an average of (10,0,0) and a new displacement of (0,5,0)
            // give (4,3,0).
            avgVelo = avgVelo * (1-vsense) + velo*vsense;
            prevPos = transform.position;
        }

        public Material GetNextMaterial() {
            // Returns the material at currentMaterialIndex without advancing the index, so the
            // index must lie within colorMaterial's range.
            return colorMaterial[currentMaterialIndex];
        }

        void OnDown(IEvent evt) {
            viewState = State.MOVING;
            Paint();
            // A press stops the rigidbody. On release the jelly is thrown with 20 times the
            // smoothed per-frame displacement.
            this.GetComponent<Rigidbody>().velocity = new Vector3(0,0,0);
        }
            
        void OnRelease(IEvent evt) {
            this.GetComponent<Rigidbody>().velocity = avgVelo*20f;
        }

        protected Vector3 CalculateNewPosition()
        {
            Vector2 touchPosition = input.Touch.position;
            // The depth passed to ScreenToWorldPoint is the z distance from the input camera to
            // the jelly, so the point lands on the jelly's plane. Its z is then set to the jelly's
            // own z.
            Vector3 newPosition = GameBoardCamera.mainInputManager.inputCamera.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, transform.position.z - GameBoardCamera.mainInputManager.inputCamera.transform.position.z));
            newPosition.z = transform.position.z;
            return newPosition;
        }

        private void Paint() {
            SubmarinePayoffEventData data = new SubmarinePayoffEventData();
            // The payload carries this view so the PAINT handler knows which jelly to paint.
            data.jellyView = this;
            dispatcher.Dispatch(SubmarinePayoffEvent.PAINT, data);
        }
    }
}
