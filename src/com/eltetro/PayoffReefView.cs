/*
 * Runs a timed reef mini-game. Sharks spawn at eight screen-edge slots and swim toward the centre,
 * and each one the player scares off scores a point. Waves are split into sub-waves sized by
 * wavePattern, and scares within a sub-wave decide when the next one spawns. When REMOVE_SHARK
 * brings the active count to zero, the wave either ends and restarts with a shorter swim time or,
 * after a RESET event, restarts from sub-wave 0. After playTime seconds the octopus is stopped and
 * a scoreboard popup is requested. OnEnable fetches the board dispatcher before Start runs, and
 * every event handler uses it.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using com.eltetro.signals;
using System.Collections.Generic;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace com.eltetro
{
    public class PayoffReefView : View
    {
        /// <summary>
        /// In NORMAL the waves run. RESET waits for the remaining sharks to leave and then
        /// restarts. In END, scoring and resets are ignored.
        /// </summary>
        private enum State { NORMAL, RESET, END };
        private State state;

        /// <summary>
        /// Shark counts for sub-waves 0 to 3; the last entry marks the final sub-wave.
        /// </summary>
        private List<int> wavePattern = new List<int>(){2, 3, 4, 5};
        private int numOfSlots = 8;
        private GameObject octopusObject;
        private GameObject sharkPrefab;
        private float fullOrthoHeight;
        private float fullOrthoWidth;
        private Camera boardMainCamera;
        private int nextSlot;
        private float nextSharkTime;
        private float swimTime = 10f;
        private int currentSubWaveIndex;
        /// <summary>
        /// Caps how many sharks may spawn paused in one sub-wave. Only slots 2 to 5 are eligible.
        /// </summary>
        private int maxNumberOfPausedSharksPerSubWave = 1;    
        /// <summary>
        /// Counts sharks scared in the current sub-wave; it is zeroed whenever a sub-wave or a
        /// reset wave starts.
        /// </summary>
        private int responseCounter;    
        private IEventDispatcher dispatcher;
        /// <summary>
        /// CreateShark increments this and each REMOVE_SHARK decrements it; reaching zero is the
        /// only thing that ends a wave.
        /// </summary>
        private int activeSharkCounter;
        private List<GameObject> sharks;
        private int numberOfPausedSharks;
        private GUIText scoreText;
        private int score;
        private float startTime;

        private float playTime = 60f;

        public PayoffReefView()
        {
        }

        internal void init()
        {
            
        }
        
        protected override void Start()
        {
            state = State.NORMAL;

            sharks = new List<GameObject>();
            activeSharkCounter = 0;

            currentSubWaveIndex = 0;

            sharkPrefab = Resources.Load("payoffs/prefab/reef/shark", typeof(GameObject)) as GameObject;
            GameObject octopusPrefab = Resources.Load("payoffs/prefab/reef/octopus", typeof(GameObject)) as GameObject;
            octopusObject = (GameObject) Instantiate(octopusPrefab);
            octopusObject.name = "octopus";

            // The octopus is moved to z 100, the same depth the shark slots use.
            octopusObject.transform.position = new Vector3(octopusObject.transform.position.x, octopusObject.transform.position.y, 100f);
            octopusObject.transform.parent = transform;

            boardMainCamera = GameBoardCamera.main;

            // orthographicSize is half the view height. With a size of 384 and an aspect of 4/3,
            // the height is 768 and the width 1024, so the slots lie at x ±512 and y ±384 or ±192.
            fullOrthoHeight = boardMainCamera.orthographicSize * 2f;
            fullOrthoWidth = fullOrthoHeight * boardMainCamera.aspect;

            AddScoreBoardHud();

            startTime = Time.time;

            StartWave();

        }

        private void Update() {
            // Because this checks that the state is not END, EndGame runs only once.
            if (state != State.END && Time.time - startTime > playTime) {
                state = State.END;
                EndGame();
            }
        }

        private void EndGame() {
            state = State.END;
            // Stop octopus from moving
            PayoffEventData velocityEventData = new PayoffEventData();
            velocityEventData.velocityValue = new Vector3(0f, 0f, 0f);
            // The zero velocity is sent under BoatPayoffEvent.VELOCITY_CHANGED. The popup request
            // then carries this view, the final score and the popup prefab.
            this.dispatcher.Dispatch(BoatPayoffEvent.VELOCITY_CHANGED, velocityEventData);

            PayoffEventData data = new PayoffEventData();
            data.view = this;
            data.score = score;
            data.prefab = Resources.Load("payoffs/prefab/reef/scoreboardPopup", typeof(GameObject)) as GameObject;
            this.dispatcher.Dispatch(GameBoardEvent.ADD_SCOREBOARD_POPUP, data);
        }

        private void OnDisable()
        {
            // Removes the same three handlers that OnEnable adds.
            dispatcher.RemoveListener(ReefPayoffEvent.SCARED_SHARK, this.OnSharkScared);
            dispatcher.RemoveListener(ReefPayoffEvent.REMOVE_SHARK, this.OnRemoveShark);
            dispatcher.RemoveListener(ReefPayoffEvent.RESET, this.OnReset);
        }

        private void OnEnable()
        {
            dispatcher = GameScene.BOARD.contextDispatcher;
            dispatcher.AddListener(ReefPayoffEvent.SCARED_SHARK, this.OnSharkScared);
            dispatcher.AddListener(ReefPayoffEvent.REMOVE_SHARK, this.OnRemoveShark);
            dispatcher.AddListener(ReefPayoffEvent.RESET, this.OnReset);
        }

        private void OnReset(IEvent evt) {
            // RESET only marks the state; the restart happens when the last active shark is
            // removed. The event is ignored after END.
            if (state != State.END) {
                state = State.RESET;
            }
        }

        private void OnRemoveShark(IEvent evt) {
            activeSharkCounter--;
            // Expects the event data to be a PayoffEventData whose view is a SharkView.
            PayoffEventData data = evt.data as PayoffEventData;
            SharkView sharkView = data.view as SharkView;
            GameObject.Destroy(sharkView.gameObject);
            if (activeSharkCounter == 0) {
                // In END neither case matches, so no new wave starts after the game is over.
                switch (state) {
                    case State.NORMAL:
                        EndWave();
                        break;
                    case State.RESET:
                        responseCounter = 0;
                        currentSubWaveIndex = 0;
                        state = State.NORMAL;
                        StartWave();
                        break;
                }
            }
        }

        private void OnSharkScared(IEvent evt) {
            
            if (state == State.NORMAL) {
                score++;
                // The score is shown zero-padded to two digits: 7 becomes "07" and 12 stays "12".
                string prefix = score >= 10 ? "" : "0";
                scoreText.text = prefix + score;

                responseCounter++;
                // In the last sub-wave (5 sharks), the second scare spawns two extra sharks, so
                // that sub-wave fields 7 in all.
                if (currentSubWaveIndex == wavePattern.Count -1 && responseCounter == 2) {
                    CreateShark();
                    CreateShark();
                }
                // The game moves on once scares reach the sub-wave's size, even while earlier
                // sharks are still on screen. For example, two scares in sub-wave 0 start sub-wave
                // 1 with 3 new sharks. The last sub-wave never advances here; its wave ends only
                // through removals.
                if (responseCounter >= wavePattern[currentSubWaveIndex]) {
                    if (currentSubWaveIndex != wavePattern.Count -1) {
                        // not the last wave
                        currentSubWaveIndex = (currentSubWaveIndex = (currentSubWaveIndex +1) % (wavePattern.Count));
                        StartNextSubWave();
                    }
                }
            }
        }

        private void StartWave() {
            currentSubWaveIndex = 0;
            StartNextSubWave();
        }

        private void StartNextSubWave() {
            // Both counters are reset before spawning. The octopus is then pointed at the newest
            // entry in the sharks list.
            numberOfPausedSharks = 0;
            responseCounter = 0;
            for (int i = 0; i < wavePattern[currentSubWaveIndex]; ++i) {
                CreateShark();
            }
            octopusObject.GetComponent<OctopusView>().LookAt(sharks[sharks.Count - 1]);
        }

        private void EndWave() {
            Debug.Log("end wave");
            // Swim time drops by 1 second for each completed wave, with a floor of 2: 10, 9, 8 and
            // so on down to 2. The RESET path in OnRemoveShark restarts without changing it.
            swimTime = (swimTime -= 1f) < 2f? 2f : swimTime;
            
            sharks.Clear();
            StartWave();            
        }

        private void CreateShark() {
            // Position and orientation both read nextSlot before it advances. nextSlot is never
            // reset, so slots keep cycling 0 to 7 across sub-waves and waves.
            GameObject spawnedShark = (GameObject) Instantiate(sharkPrefab);
            sharks.Add(spawnedShark);
            spawnedShark.transform.parent = transform;
            spawnedShark.transform.position = GetNextPosition();
            spawnedShark.GetComponent<SharkView>().SetOrientation(GetNextOrientation());
            bool isPaused = false;            
            // Only slots 2 to 5, the quarter-height positions, can spawn paused, and only while
            // the sub-wave's pause count is below the cap.
            if (nextSlot != 0 && nextSlot != 1 && nextSlot != 6 && nextSlot != 7) {
                if (numberOfPausedSharks < maxNumberOfPausedSharksPerSubWave) {
                    numberOfPausedSharks++;
                    isPaused = true;
                }
            }
            nextSlot = (nextSlot = (nextSlot + 1) % numOfSlots);            
            Debug.Log("swimtime:"+swimTime);
            // The target is the world origin at the shark's own z.
            spawnedShark.GetComponent<SharkView>().MoveToTarget(new Vector3(0,0, spawnedShark.transform.position.z), swimTime, isPaused);    
            activeSharkCounter++;
        }

        private string GetNextOrientation() {
            // Even slots spawn on the left edge and face right; odd slots spawn on the right edge
            // and face left.
            if (nextSlot == 0 || nextSlot == 2 || nextSlot == 4 || nextSlot == 6) {
                return "right";
            }
            else {
                return "left";
            }
        }

        private Vector3 GetNextPosition() {
            // Slot 0 is top-left, 1 bottom-right, 2 left a quarter down from the top, 3 right a
            // quarter up from the bottom, 4 left a quarter up, 5 right a quarter down, 6
            // bottom-left, and 7 or any other value top-right. The coordinates are absolute, so
            // they sit on the screen edges only when the camera is centred on the origin.
            switch (nextSlot) {
                case 0:
                    return new Vector3(-fullOrthoWidth/2f, fullOrthoHeight/2f, 100f);
                case 1:
                    return new Vector3(fullOrthoWidth/2f, -fullOrthoHeight/2f, 100f);
                case 2:
                    return new Vector3(-fullOrthoWidth/2f, fullOrthoHeight/2f - fullOrthoHeight/4f, 100f);
                case 3:
                    return new Vector3(fullOrthoWidth/2f, -fullOrthoHeight/2f + fullOrthoHeight/4f, 100f);
                case 4:
                    return new Vector3(-fullOrthoWidth/2f, -fullOrthoHeight/2f + fullOrthoHeight/4f, 100f);
                case 5:
                    return new Vector3(fullOrthoWidth/2f, fullOrthoHeight/2f - fullOrthoHeight/4f, 100f);
                case 6:
                    return new Vector3(-fullOrthoWidth/2f, -fullOrthoHeight/2f, 100f);
                default:
                    return new Vector3(fullOrthoWidth/2f, fullOrthoHeight/2f, 100f);
            }
        }

        public void startPayoff()
        {
        }

        private void AddScoreBoardHud() {

            GameObject popupHudPrefab = Resources.Load("payoffs/prefab/reef/scoreHud", typeof(GameObject)) as GameObject;
            GameObject popupHudObj = (GameObject)Instantiate(popupHudPrefab);
            popupHudObj.transform.parent = transform;
            // The prefab must have a child named "guitext" that carries a GUIText, because the
            // score updates write to it.
            scoreText = popupHudObj.transform.Find("guitext").gameObject.GetComponent<GUIText>(); 
            scoreText.text = "00";
        }

    }
}
