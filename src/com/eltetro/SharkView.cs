/*
 * Controls one reef shark. It bobs vertically, tweens toward a target given by MoveToTarget, and
 * when pressed or touched by a trigger it squirts ink, reports SCARED_SHARK and swims back to its
 * spawn point five times faster. When that return tween ends, it hides all six sprite parts and a
 * second later reports REMOVE_SHARK so the owner destroys it. The spawner calls SetOrientation and
 * MoveToTarget right after instantiating, before Start has run. Start therefore calls SetView
 * again once the child sprite transforms are found.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace com.eltetro
{
    public class SharkView : View
    {
        Vector3 initPos;
        float speed;
        GoTween currentTween;
        float startTime;
        InputDetectable input;
        bool shouldRemove;
        GameObject inkPrefab;
        GameObject inkObject;
        IEventDispatcher dispatcher;

        /// <summary>
        /// This is the real destination. A paused shark keeps it and tweens there when ResumeAttack
        /// runs.
        /// </summary>
        Vector3 finalPos;
        bool isPaused;
        /// <summary>
        /// Ensures the ink, the SCARED_SHARK report and the retreat happen only once per shark.
        /// </summary>
        bool isMovingBack;

        string orientation;

        public SharkView()
        {
        }

        internal void init()
        {
            
        }

        int dir = 1;
        Transform rightObject;
        Transform flipper_right;
        Transform tail_right;
        Transform leftObject;
        Transform flipper_left;
        Transform tail_left;

        /// <summary>
        /// Tween durations are divided by this value; it becomes 5 once the shark runs away.
        /// </summary>
        float speedMult = 1f;

        protected override void Start()
        {
            rightObject = this.transform.Find("shark_right");
            flipper_right = rightObject.Find("flipper_right");
            tail_right = rightObject.Find("tail_right");

            leftObject = this.transform.Find("shark_left");
            flipper_left = leftObject.Find("flipper_left");
            tail_left = leftObject.Find("tail_left");
            isMovingBack = false;

            inkPrefab = Resources.Load("payoffs/prefab/reef/ink", typeof(GameObject)) as GameObject;
            startTime = Time.time;
            initPos = this.transform.position;
            input = this.transform.GetComponent<InputDetectable>();
            input.dispatcher.AddListener(InputEvent.DOWN, this.OnDown);
            SetView();
            speedMult = 1f;
        }

        protected override void OnDestroy()
        {
            input.dispatcher.RemoveListener(InputEvent.DOWN, this.OnDown);
            base.OnDestroy();
        }

        public void SetOrientation(string dir) {
            orientation = dir;
            SetView();
        }

        private void SetView() {
            // Does nothing until Start has found the child sprites, or when orientation is neither
            // "right" nor "left".
            if (leftObject != null && rightObject != null && (orientation == "right" || orientation == "left")) {
                if (orientation == "right") {  
                    rightObject.GetComponent<Renderer>().enabled = true;
                    flipper_right.GetComponent<Renderer>().enabled = true;
                    tail_right.GetComponent<Renderer>().enabled = true;

                    leftObject.GetComponent<Renderer>().enabled = false;
                    flipper_left.GetComponent<Renderer>().enabled = false;
                    tail_left.GetComponent<Renderer>().enabled = false;
                }
                else if (orientation == "left") {
                    rightObject.GetComponent<Renderer>().enabled = false;
                    flipper_right.GetComponent<Renderer>().enabled = false;
                    tail_right.GetComponent<Renderer>().enabled = false;

                    leftObject.GetComponent<Renderer>().enabled = true;
                    flipper_left.GetComponent<Renderer>().enabled = true;
                    tail_left.GetComponent<Renderer>().enabled = true;
                }   
            }
        }
        
        void FixedUpdate() {
            // Moves the shark 0.03 units per physics step and reverses once it is more than 40
            // units above or below initPos.
            if (Mathf.Abs(transform.position.y - initPos.y) > 40) {
                dir *= -1;
            }

            transform.position += new Vector3(0, .03f*dir, 0);
        }

        private void OnEnable()
        {
            dispatcher = GameScene.BOARD.contextDispatcher;
        }

        private void OnDisable()
        {
        }

        private void OnDown(IEvent evt) 
        {   
            MoveBack();
            SoundEventData soundEvent = new SoundEventData("babyclick", AudioCallback);
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEvent);
        }

        private void AudioCallback()
        {
        }

        public void MoveBack() {
            if (!isMovingBack) {
                RemoveInk();
                // The press listener is dropped first, so further presses on a fleeing shark are
                // ignored.
                input.dispatcher.RemoveListener(InputEvent.DOWN, this.OnDown);

                inkObject = (GameObject) GameObject.Instantiate(inkPrefab);
                // The ink appears at the shark's current x and y, at z 50.
                float xTargetPos = GetOrientation() == "right"? transform.position.x : transform.position.x;
                inkObject.transform.position = new Vector3(xTargetPos, transform.position.y, 50f);

                PayoffEventData data = new PayoffEventData();
                data.view = this;
                // PayoffReefView listens for this event on the board dispatcher to add a point and
                // count scares in the sub-wave.
                dispatcher.Dispatch(ReefPayoffEvent.SCARED_SHARK, data);

                isMovingBack = true;
                RunAway();
            }
        }

        private void RunAway() {
            speedMult = 5f;
            // The return trip lasts as long as the shark has been swimming, then MoveToTarget
            // divides it by 5. For example, 6 seconds of swimming gives a 1.2-second retreat. A
            // paused shark keeps its facing and uses 1 second, so its retreat lasts 0.2 seconds.
            float time = Time.time - startTime;
            if (isPaused) {
                time = 1f;
            } 
            else {
                FlipOrientation();
            }
            MoveToTarget(initPos, time, false);            
            // shouldRemove is set right after the tween is created, before the tween can complete,
            // so tweenComplete sees it set. The ink is removed one second later.
            shouldRemove = true;
            Invoke("RemoveInk",1f);
        }

        private void FlipOrientation() {
            orientation = orientation == "right" ? "left" : "right";
            SetView();
        }

        public string GetOrientation() {
            return orientation;
        }

        private void RemoveInk() {
            GameObject.Destroy(inkObject);
        }

        public void MoveToTarget(Vector3 pos, float duration, bool pause) {
            // speed stores the full, undivided duration. For example, a swimTime of 10 at
            // speedMult 1 gives a 10-second linear tween.
            speed = duration;
            finalPos = pos;
            isPaused = pause;

            // A paused shark starts no tween. ResumeAttack is scheduled 1.5 to 4 seconds later
            // instead.
            if (pause) {
                if (GetOrientation() == "left") {
                    pos = new Vector3(transform.position.x + 130, transform.position.y, transform.position.z);
                }
                else {
                    pos = new Vector3(transform.position.x - 130, transform.position.y, transform.position.z);
                }
                Invoke("ResumeAttack", Random.Range(1.5f, 4f));
            }
            else {
                // Any running tween is destroyed first, so two tweens don't fight over the
                // position.
                if (currentTween != null) {
                    currentTween.destroy();
                }
                GoTweenConfig config = new GoTweenConfig();
                config.position(pos);
                currentTween = new GoTween(transform, speed*1f/speedMult, config);
                currentTween.easeType = GoEaseType.Linear;

                currentTween.setOnCompleteHandler( c =>
                {
                    currentTween.destroy();
                    tweenComplete();
                } );
                Go.addTween( currentTween );

            }
        }

        private void ResumeAttack() {
            // startTime restarts here, so a later scare measures its retreat time only from the
            // moment of resuming.
            startTime = Time.time;
            isPaused = false;
            if (currentTween != null) {
                currentTween.destroy();
            }           
            GoTweenConfig config = new GoTweenConfig();
            config.position(finalPos);
            // The resumed swim takes 0.6 of the stored duration and ignores speedMult. For
            // example, a 10-second swim becomes 6 seconds.
            currentTween = new GoTween(transform, speed*.6f, config);
            currentTween.easeType = GoEaseType.Linear;

            currentTween.setOnCompleteHandler( c =>
            {
                currentTween.destroy();
                tweenComplete();
            } );
            Go.addTween( currentTween );
        }

        private void tweenComplete()
        {                     
            // This only acts after a retreat; when a shark reaches the centre with shouldRemove
            // false, nothing happens here.
            if (shouldRemove) {
                rightObject.GetComponent<Renderer>().enabled = false;
                flipper_right.GetComponent<Renderer>().enabled = false;
                tail_right.GetComponent<Renderer>().enabled = false;

                leftObject.GetComponent<Renderer>().enabled = false;
                flipper_left.GetComponent<Renderer>().enabled = false;
                tail_left.GetComponent<Renderer>().enabled = false;
                // After a one-second delay RemoveMe reports REMOVE_SHARK, and PayoffReefView then
                // destroys this object and updates its wave count.
                Invoke("RemoveMe", 1f);
            }
        }

        private void RemoveMe()
        {
            RemoveInk();            

            PayoffEventData pedData = new PayoffEventData();
            pedData.view = this;
            dispatcher.Dispatch(ReefPayoffEvent.REMOVE_SHARK, pedData);
        }

        void OnTriggerEnter(Collider other) {             
            // Any trigger collider entering scares the shark, just as a press does.
            MoveBack();
        }
    }
}
