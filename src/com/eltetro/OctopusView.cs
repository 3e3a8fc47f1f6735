/*
 * Animates an octopus sprite: it bobs up and down around its start position, blinks on a timer
 * loop, and shifts its open-eyes child toward a target set by LookAt. A trigger collision makes it
 * shake for two seconds and dispatches ReefPayoffEvent.RESET on the board context. Start caches
 * the eye children, start position and dispatcher that the other methods use.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace com.eltetro
{
    public class OctopusView : View
    {

        private Transform leg_back0;
        private Transform leg_back1;
        private Transform leg_back2;
        private Transform leg_back3;

        private Transform leg_front0;
        private Transform leg_front1;
        private Transform leg_front2;
        private Transform leg_front3;

        private Transform eye_back;
        private Transform eyes_open;
        private Transform eyes_close;

        private float nextBlink;
        private Vector3 initPos;
        private bool isInjured;
        /// <summary>
        /// Sign of the vertical drift: 1 moves up, -1 down; FixedUpdate flips it.
        /// </summary>
        private int dir = 1;

        /// <summary>
        /// Board dispatcher cached in Start and used by OnTriggerEnter.
        /// </summary>
        private IEventDispatcher dispatcher;

        private Vector3 eyesInitPos;
        private GameObject lookObject;

        internal void init()
        {
        }

        public void LookAt(GameObject shark)
        {
            lookObject = shark;
        }

        protected override void Start()
        {
            isInjured = false;

            eyes_open = this.transform.Find("eyes_open");

            eyesInitPos = eyes_open.transform.localPosition;

            eye_back = this.transform.Find("eye_back");
            eyes_close = this.transform.Find("eyes_close");

            initPos = this.transform.position;

            OpenEyes();
            dispatcher = GameScene.BOARD.contextDispatcher;
        }

        void FixedUpdate()
        {
            Vector3 pos = this.transform.position;

            // Example: at an offset of 40.01 dir flips to -1; the next 0.03 step brings it to
            // 39.98, so it flips only once per excursion.
            if (Mathf.Abs(pos.y - initPos.y) > 40)
            {
                // Change the direction every 40 units
                dir = dir * -1;
            }

            transform.position += new Vector3(0, 0.03f * dir, 0);

            if (isInjured)
            {
                // While injured, each step overwrites the drift with an integer offset from -10 to
                // 9 on each axis, because int Random.Range excludes the maximum.
                this.transform.position = new Vector3(
                        initPos.x + Random.Range(-10, 10),
                        initPos.y + Random.Range(-10, 10),
                        initPos.z
                    );
            }

            if (lookObject != null)
            {
                // Example: a target 100 units right of and 50 above the eyes gives offsets
                // Round(100/50)=2 and Round(50/50)=1 from the eyes' start position, with z set to
                // -2.
                float angle = Mathf.Round(lookObject.transform.position.y - eyes_open.transform.position.y);
                float angle2 = Mathf.Round(lookObject.transform.position.x - eyes_open.transform.position.x);
                eyes_open.localPosition = new Vector3(
                    eyesInitPos.x + Mathf.Round(angle2 / 50),
                    eyesInitPos.y + Mathf.Round(angle / 50), -2);
            }
        }

        void OpenEyes()
        {
            // OpenEyes and CloseEyes schedule each other by name, giving a loop of 3 s open and
            // 0.5 s closed that begins in Start.
            this.Invoke("CloseEyes", 3.0f);

            eyes_close.GetComponent<Renderer>().enabled = false;
            eyes_open.GetComponent<Renderer>().enabled = true;
            eye_back.GetComponent<Renderer>().enabled = true;
        }
        void CloseEyes()
        {
            this.Invoke("OpenEyes", 0.5f);

            eyes_close.GetComponent<Renderer>().enabled = true;
            eyes_open.GetComponent<Renderer>().enabled = false;
            eye_back.GetComponent<Renderer>().enabled = false;
        }

        void OnTriggerEnter(Collider other)
        {
            isInjured = true;
            // Reset runs by name after 2 s and ends the shake; each further hit in that window
            // schedules another Reset.
            this.Invoke("Reset", 2f);

            PayoffEventData result = new PayoffEventData();
            result.view = this;

            dispatcher.Dispatch(ReefPayoffEvent.RESET, result);
        }

        void Reset()
        {
            isInjured = false;
        }
    }
}
