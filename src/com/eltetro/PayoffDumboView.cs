/*
 * Runs a colour-pattern puzzle that ends in a physics play scene. Start loads the character
 * prefabs and builds eight colour entries. GeneratePattern then makes a repeating row of nine
 * characters, takes one out as the correct answer and adds two distractors. Drops arrive through
 * the board dispatcher as CHECK_ANSWER events. A correct drop advances the round counter, and the
 * board slides out and a new pattern slides in until roundsToPayoff rounds are done. At that point
 * every character becomes draggable inside walls built around the camera view. The lists elements,
 * answers and colorsDescInPattern, together with nextColorIndex, are shared state that
 * transitionIn must clear before it calls GeneratePattern again.
 */
using System;
using System.Collections.Generic;
using com.eltetro;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace com.eltetro
{
    /// <summary>
    /// Drives one puzzle session from the first pattern through the final payoff; its round counter
    /// persists across patterns and its sound flags persist across events.
    /// </summary>
    public class PayoffDumboView : View
    {

        /// <summary>
        /// PUZZLE covers every pattern round; startPayoff switches to PAYOFF, and only then does
        /// FixedUpdate keep characters inside the walls.
        /// </summary>
        public enum State
        {
            PUZZLE,
            PAYOFF
        }

        /// <summary>
        /// Only DOUBLE and SINGLE are chosen by setDifficulities; the pattern is built from groups
        /// of elementsInGroupCount characters that repeat.
        /// </summary>
        enum PaterrnType
        {
            SINGLE,
            DOUBLE,
            TRIPLE
        }

        //internal
        private State state;

        /// <summary>
        /// Prefab for the grey placeholder that marks where the missing character belongs.
        /// </summary>
        private GameObject emptySlotPrefab;
        private GameObject characterPrefab0;
        private GameObject characterPrefab1;
        private GameObject characterPrefab2;
        private GameObject characterPrefab3;
        private GameObject characterPrefab4;
        private GameObject characterPrefab5;
        private GameObject characterPrefab6;
        private GameObject characterPrefab7;

        /// <summary>
        /// Holds the nine pattern characters and the slot; transitionOut and transitionIn slide
        /// this object, so all pattern pieces move together.
        /// </summary>
        private GameObject patternContainer;
        /// <summary>
        /// Parent for the three answer options, which sit at the screen positions answerPos0 to
        /// answerPos2.
        /// </summary>
        private GameObject answerContainer;
        private GameObject frame0Pieces;

        /// <summary>
        /// UI backgrounds behind the answer options; they are visible only while the puzzle accepts
        /// input.
        /// </summary>
        private GameObject pieceBg0;
        private GameObject pieceBg1;
        private GameObject pieceBg2;
        
        /// <summary>
        /// Gates drop handling and hint removal; it is false while the pattern introduction plays
        /// and true once EnablePuzzleInteraction runs.
        /// </summary>
        private bool isIntroFinish = false;

        /// <summary>
        /// Gap in world units added between neighbouring pattern characters in PlaceElements.
        /// </summary>
        private float padding = 30;

        private Camera boardUiBgCamera;
        private Camera boardMainCamera;
        private InputDetectable input;
        /// <summary>
        /// Time.time of the last character press in payoff; after 6 seconds without a press,
        /// FixedUpdate puts the characters back to idle.
        /// </summary>
        private float lastInteraction;
        private float fullOrthoHeight;
        private float fullOrthoWidth;

        /// <summary>
        /// Number of correct answers needed before the payoff starts instead of another pattern.
        /// </summary>
        public int roundsToPayoff = 6;
        /// <summary>
        /// Index into the shuffled colors list; getNewColor increments it before reading, so after
        /// a reset to 0 the first colour used is colors[1].
        /// </summary>
        private int nextColorIndex;
        /// <summary>
        /// Set by PlaySoundById and cleared by AudioCallback; while it is true, wrong drops play no
        /// feedback sound.
        /// </summary>
        private bool soundPlaying;

        /// <summary>
        /// Size of the repeating group; CopyGroupToPattern repeats the group until nine characters
        /// exist.
        /// </summary>
        int elementsInGroupCount;
        PaterrnType type;
        /// <summary>
        /// The nine pattern characters in row order; the missing piece stays in this list even
        /// after it is moved among the answers.
        /// </summary>
        List<PayoffDumboAnswerVO> elements;
        List<PayoffDumboColorVO> colors;
        /// <summary>
        /// The three draggable options: the correct piece plus two distractors.
        /// </summary>
        List<PayoffDumboAnswerVO> answers;
        /// <summary>
        /// Distinct colours added during DOUBLE generation; getDistractorColorId prefers them, so
        /// distractors look like colours in the pattern.
        /// </summary>
        List<PayoffDumboColorVO> colorsDescInPattern;
        /// <summary>
        /// The pattern entry taken out as the correct answer; its colour supplies the hint sounds.
        /// </summary>
        PayoffDumboAnswerVO missingPieceVO;
        GameObject slot;

        private Vector3 answerPos0;
        private Vector3 answerPos1;
        private Vector3 answerPos2;

        GameObject wallRight;
        GameObject wallLeft;
        GameObject wallTop;
        GameObject wallBottom;
        /// <summary>
        /// Completed rounds; it drives the difficulty, the random choice of missing piece, hidden
        /// answers in round 0, and the payoff trigger.
        /// </summary>
        private int rounds;

        private List<string> factSounds;
        private string wrongSoundId = "puzzle 65-Audio";
        private string payoffStartSoundId = "puzzle 83-Audio";
        private string startSoundId = "puzzle 64-Audio";
        /// <summary>
        /// Number of failed drops since the last correct one; it picks which feedback sound plays.
        /// </summary>
        private int tryCount;

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        /// <summary>
        /// Order matters here: the answer positions are read while the piece backgrounds are
        /// active, the colours must exist before GeneratePattern, and the walls need
        /// patternContainer for their depth.
        /// </summary>
        protected override void Start()
        {
            factSounds = new List<string>() { "puzzle 59-Audio", "puzzle 60-Audio", "puzzle 61-Audio", "puzzle 62-Audio", "puzzle 63-Audio" };

            // Two cameras are used because the answer backgrounds live in the UI background
            // camera's space, while the characters live in the main camera's space.
            boardUiBgCamera = GameBoardCamera.uiBg;
            boardMainCamera = GameBoardCamera.main;

            state = State.PUZZLE;
            colors = new List<PayoffDumboColorVO>();
            answers = new List<PayoffDumboAnswerVO>();
            elements = new List<PayoffDumboAnswerVO>();
            colorsDescInPattern = new List<PayoffDumboColorVO>();

            frame0Pieces = GameObject.Find("frame0Pieces");

            // Activated so their transforms can be read for the position conversion below; they
            // are hidden again at the end of Start until the intro finishes.
            pieceBg0 = boardUiBgCamera.transform.Find("anchorTR/pieceBg0").gameObject;
            pieceBg0.SetActive(true);
            pieceBg1 = boardUiBgCamera.transform.Find("anchorTR/pieceBg1").gameObject;
            pieceBg1.SetActive(true);
            pieceBg2 = boardUiBgCamera.transform.Find("anchorTR/pieceBg2").gameObject;
            pieceBg2.SetActive(true);


            // Converts each background's position to a screen point and then into main-camera
            // world space, so answer characters appear over their backgrounds even though the two
            // cameras differ.
            Vector3 pos = boardUiBgCamera.WorldToScreenPoint(pieceBg0.transform.position);
            answerPos0 = boardMainCamera.ScreenToWorldPoint(pos);

            pos = boardUiBgCamera.WorldToScreenPoint(pieceBg1.transform.position);
            answerPos1 = boardMainCamera.ScreenToWorldPoint(pos);

            pos = boardUiBgCamera.WorldToScreenPoint(pieceBg2.transform.position);
            answerPos2 = boardMainCamera.ScreenToWorldPoint(pos);


            emptySlotPrefab = Resources.Load("payoffs/prefab/dumbo/character", typeof(GameObject)) as GameObject;

            characterPrefab0 = Resources.Load("payoffs/prefab/dumbo/character 0", typeof(GameObject)) as GameObject;
            characterPrefab1 = Resources.Load("payoffs/prefab/dumbo/character 1", typeof(GameObject)) as GameObject;
            characterPrefab2 = Resources.Load("payoffs/prefab/dumbo/character 2", typeof(GameObject)) as GameObject;
            characterPrefab3 = Resources.Load("payoffs/prefab/dumbo/character 3", typeof(GameObject)) as GameObject;
            characterPrefab4 = Resources.Load("payoffs/prefab/dumbo/character 4", typeof(GameObject)) as GameObject;
            characterPrefab5 = Resources.Load("payoffs/prefab/dumbo/character 5", typeof(GameObject)) as GameObject;
            characterPrefab6 = Resources.Load("payoffs/prefab/dumbo/character 6", typeof(GameObject)) as GameObject;
            characterPrefab7 = Resources.Load("payoffs/prefab/dumbo/character 7", typeof(GameObject)) as GameObject;

            patternContainer = new GameObject();
            patternContainer.name = "pattern-container";
            patternContainer.transform.parent = frame0Pieces.transform;

            answerContainer = new GameObject();
            answerContainer.name = "answers-container";
            answerContainer.transform.parent = frame0Pieces.transform;

            // Sets group size and pattern type for round 0 before the first pattern is built.
            setDifficulities();

            nextColorIndex = 0;

            colors = new List<PayoffDumboColorVO>();
            // Each entry pairs a character prefab with a colour name and two sounds; with eight
            // entries, getNewColor wraps after the last one.
            colors.Add(new PayoffDumboColorVO(7, characterPrefab0, "white", new List<string>() { "puzzle 66-Audio", "puzzle 74-Audio" }, new Color(1.0f, 0.25f, 0.21f, 0.0f), "white"));
            colors.Add(new PayoffDumboColorVO(6, characterPrefab1, "orange", new List<string>() { "puzzle 68-Audio", "puzzle 76-Audio" }, new Color(1.0f, 0.25f, 0.21f, 0.0f), "orange"));
            colors.Add(new PayoffDumboColorVO(5, characterPrefab2, "yellow", new List<string>() { "puzzle 67-Audio", "puzzle 75-Audio" }, new Color(1.0f, 0.25f, 0.21f, 0.0f), "yellow"));
            colors.Add(new PayoffDumboColorVO(4, characterPrefab3, "red", new List<string>() { "puzzle 69-Audio", "puzzle 77-Audio" }, new Color(1.0f, 0.25f, 0.21f, 0.0f), "red"));
            colors.Add(new PayoffDumboColorVO(3, characterPrefab4, "purple", new List<string>() { "puzzle 70-Audio", "puzzle 79-Audio" }, new Color(1.0f, 0.25f, 0.21f, 0.0f), "purple"));
            colors.Add(new PayoffDumboColorVO(2, characterPrefab5, "blue", new List<string>() { "puzzle 71-Audio", "puzzle 80-Audio" }, new Color(1.0f, 0.25f, 0.21f, 0.0f), "blue"));
            colors.Add(new PayoffDumboColorVO(1, characterPrefab6, "green", new List<string>() { "puzzle 72-Audio", "puzzle 81-Audio" }, new Color(1.0f, 0.25f, 0.21f, 0.0f), "green"));
            colors.Add(new PayoffDumboColorVO(0, characterPrefab7, "pink", new List<string>() { "puzzle 73-Audio", "puzzle 82-Audio" }, new Color(1.0f, 0.25f, 0.21f, 0.0f), "pink"));

            // Shuffling changes which colours the first pattern uses, because getNewColor walks
            // the list in order.
            colors.Shuffle();

            GeneratePattern();
            buildWalls();
            // Only the side walls are switched off for the puzzle; the payoff turns them back on.
            enableWalls(false);

            // The puzzle becomes interactive only after this sound's callback chain runs
            // AudioFirstVisitCallback.
            PlayFirstVisitSound();

            pieceBg0.SetActive(false);
            pieceBg1.SetActive(false);
            pieceBg2.SetActive(false);

        }

        /// <summary>
        /// The injected dispatcher is replaced by the board context's dispatcher, so listeners are
        /// always registered on the board scene. DUMBO_PRESSED reaches two handlers.
        /// </summary>
        private void OnEnable()
        {
            this.dispatcher = GameScene.BOARD.contextDispatcher;
            this.dispatcher.AddListener(DumboPayoffEvent.CHECK_ANSWER, this.OnCheckAnswer);
            this.dispatcher.AddListener(DumboPayoffEvent.DUMBO_PRESSED, this.OnRemoveHint);
            this.dispatcher.AddListener(DumboPayoffEvent.DUMBO_PRESSED, this.OnDumboPressed);
        }

        /// <summary>
        /// Removes the same three listeners from the same board dispatcher so that a disabled view
        /// receives no drops or presses.
        /// </summary>
        private void OnDisable()
        {
            this.dispatcher = GameScene.BOARD.contextDispatcher;
            this.dispatcher.RemoveListener(DumboPayoffEvent.CHECK_ANSWER, this.OnCheckAnswer);
            this.dispatcher.RemoveListener(DumboPayoffEvent.DUMBO_PRESSED, this.OnRemoveHint);
            this.dispatcher.RemoveListener(DumboPayoffEvent.DUMBO_PRESSED, this.OnDumboPressed);
        }

        protected override void OnDestroy()
        {
            Debug.Log("PayoffDumbo veio destroy");
        }

        /// <summary>
        /// Toggles collision detection on the left and right walls only; the top and bottom walls
        /// keep their prefab setting.
        /// </summary>
        private void enableWalls(bool value)
        {
            wallLeft.GetComponent<Rigidbody>().detectCollisions = value;
            wallRight.GetComponent<Rigidbody>().detectCollisions = value;
        }

        /// <summary>
        /// Random.Range with integer arguments excludes its upper bound, so the index lies between
        /// 0 and 3. Its callback starts the pattern introduction.
        /// </summary>
        private void PlayFirstVisitSound()
        {
            int index = Mathf.FloorToInt(UnityEngine.Random.Range(0, 4));
            SoundEventData data = new SoundEventData(factSounds[index], AudioFirstVisitCallback, -1);
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
        }

        /// <summary>
        /// Sizes the walls to the main camera's orthographic view. For example, an orthographicSize
        /// of 768 gives a height of 1536, and an aspect of 4/3 gives a width of 2048, so the side
        /// walls sit at x = -1024 and x = 1024.
        /// </summary>
        private void buildWalls()
        {
            fullOrthoHeight = boardMainCamera.orthographicSize * 2;
            fullOrthoWidth = fullOrthoHeight * boardMainCamera.aspect;

            GameObject container = new GameObject("wallContainer");
            container.transform.parent = GameObject.Find("board.view").transform;

            GameObject prefab = Resources.Load("payoffs/prefab/wall", typeof(GameObject)) as GameObject;

            wallLeft = GameObject.Instantiate(prefab);
            wallLeft.transform.parent = container.transform;
            wallLeft.transform.localPosition = new Vector3(-fullOrthoWidth / 2, 0, transform.position.z);
            wallLeft.transform.localScale = new Vector3(wallLeft.transform.localScale.x, wallLeft.transform.localScale.y * fullOrthoHeight, wallLeft.transform.localScale.z);
            wallLeft.name = "left";

            wallRight = GameObject.Instantiate(prefab);
            wallRight.transform.localPosition = new Vector3(fullOrthoWidth / 2, 0, wallRight.transform.position.z);
            wallRight.transform.localScale = new Vector3(wallRight.transform.localScale.x, wallRight.transform.localScale.y * fullOrthoHeight, wallRight.transform.localScale.z);
            wallRight.transform.parent = container.transform;
            wallRight.name = "right";

            wallTop = GameObject.Instantiate(prefab);
            // A rotation of 90 degrees about z turns the vertical wall prefab horizontal, which is
            // why its y scale is multiplied by the view width instead of the height.
            wallTop.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
            wallTop.transform.localPosition = new Vector3(0, fullOrthoHeight / 2, transform.position.z);
            wallTop.transform.localScale = new Vector3(wallTop.transform.localScale.x, wallTop.transform.localScale.y * fullOrthoWidth, wallTop.transform.localScale.z);
            wallTop.transform.parent = container.transform;
            wallTop.name = "top";

            wallBottom = GameObject.Instantiate(prefab);
            wallBottom.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
            // During the puzzle, the floor sits 400 units above the lower screen edge, so pieces
            // with gravity rest on it. startPayoff moves it down to the edge.
            wallBottom.transform.localPosition = new Vector3(0, (fullOrthoHeight / 2) - fullOrthoHeight + 400.0f, wallBottom.transform.position.z);
            wallBottom.transform.localScale = new Vector3(wallBottom.transform.localScale.x, wallBottom.transform.localScale.y * fullOrthoWidth * 4, wallBottom.transform.localScale.z);
            wallBottom.transform.parent = container.transform;
            wallBottom.name = "bottom";

            // Centres all four walls on the camera, at the pattern's depth, so the characters can
            // collide with them.
            container.transform.position = new Vector3(boardMainCamera.transform.position.x,
                                                       boardMainCamera.transform.position.y,
                                                       patternContainer.transform.position.z);
        }

        /// <summary>
        /// Ignores presses during the introduction.
        /// </summary>
        private void OnRemoveHint(IEvent evt)
        {
            if (isIntroFinish)
                RemoveHint();
        }

        /// <summary>
        /// Any press in payoff wakes every pattern character and restarts the 6-second idle timer
        /// checked in FixedUpdate.
        /// </summary>
        private void OnDumboPressed(IEvent evt)
        {
            SetDumboInterctive(true);
            lastInteraction = Time.time;
        }

        /// <summary>
        /// Loops over the children of patternContainer, so it also covers the slot while the slot
        /// still exists.
        /// </summary>
        private void SetDumboInterctive(bool value)
        {
            for (int i = 0; i < patternContainer.transform.GetChildCount(); ++i)
            {
                patternContainer.transform.GetChild(i).GetComponent<DumboView>().idle = !value;
            }
        }

        /// <summary>
        /// Handles a released drag. Before interaction is enabled, the piece only returns to its
        /// start position. Otherwise, a drop counts only if the piece's bounds overlap the slot and
        /// it is the correct piece; every other drop sends the piece back.
        /// </summary>
        private void OnCheckAnswer(IEvent evt)
        {
            PayoffEventData eventData = evt.data as PayoffEventData;
            DumboView view = eventData.view as DumboView;

            if (isIntroFinish)
            {
                // Go.defaultEaseType is global, so it has to be set before the tweens below are
                // created.
                Go.defaultEaseType = GoEaseType.SineOut;
                // Bounds.Intersects checks all three axes, so the dragged piece is moved to depth
                // 900 before the test.
                view.transform.position = new Vector3(view.transform.position.x, view.transform.position.y, 900);

                if (view.GetComponent<Renderer>().bounds.Intersects(slot.GetComponent<Renderer>().bounds) && view.data.isCorrect)
                {
                    tryCount = 0;
                    // Tweens the correct piece into the slot over 0.2 seconds. Only afterwards is
                    // it reparented into the pattern, given gravity and collision, and the slot
                    // destroyed. playComplete runs after that.
                    var positionProperty = new PositionTweenProperty(slot.transform.position, false);
                    GoTweenConfig goTweenConfig = new GoTweenConfig();
                    goTweenConfig.addTweenProperty(positionProperty);
                    GoTween goTween = new GoTween(view.gameObject.transform, 0.2f, goTweenConfig);
                    goTween.setOnCompleteHandler(delegate (AbstractGoTween c)
                    {
                        view.gameObject.transform.parent = patternContainer.transform;
                        view.GetComponent<Rigidbody>().useGravity = true;
                        view.GetComponent<Rigidbody>().detectCollisions = true;
                        GameObject.Destroy(slot);
                        playComplete();
                    });
                    Go.addTween(goTween);

                    // Distractors are removed right away, without waiting for the tween.
                    DestroyWrongAnswers();
                }
                else
                {
                    // Depth 899 puts a returned piece back at the depth that answer options are
                    // given in PlaceAnswers.
                    view.transform.position = new Vector3(view.transform.position.x, view.transform.position.y, 899);
                    view.transform.positionTo(0.2f, view.initPos);

                    // Feedback escalates with tryCount: 0 plays the general wrong sound, 1 plays
                    // the missing colour's first hint, and 2 or more plays its second hint. The
                    // correct piece dropped outside the slot plays nothing but still increments
                    // tryCount.
                    if (view.GetComponent<DumboView>().data.isCorrect == false && !soundPlaying)
                    {
                        if (tryCount == 0)
                        {
                            PlaySoundById(wrongSoundId);
                        }
                        else if (tryCount == 1)
                        {
                            PlaySoundById(missingPieceVO.color.hintSounds[0]);
                        }
                        else
                        {
                            PlaySoundById(missingPieceVO.color.hintSounds[1]);
                        }
                    }
                    tryCount++;
                }
            }
            else
            {
                view.transform.positionTo(0.2f, view.initPos);
            }
        }

        /// <summary>
        /// Counts the round and makes each character happy with a delay stepped by 0.1 seconds. The
        /// next step waits for the last animation: with nine elements the loop ends at i = 9, so
        /// the wait is 0.9 + 2 = 2.9 seconds.
        /// </summary>
        private void playComplete()
        {
            rounds++;

            Go.defaultEaseType = GoEaseType.BackIn;
            Transform element;
            int i = 0;
            for (i = 0; i < elements.Count; ++i)
            {
                element = elements[i].gameObject.transform;
                DumboView v = element.GetComponent<DumboView>();
                v.happy(0.1f * i);
            }

            // The equality test fires exactly when the counter reaches roundsToPayoff; every
            // earlier round goes on to a new pattern.
            if (rounds == roundsToPayoff)
                Invoke("startPayoff", i * 0.1f + 2);
            else
                Invoke("transitionOut", i * 0.1f + 2);
        }

        /// <summary>
        /// Turns the last solved pattern into a play scene. The characters become draggable and get
        /// an upward push, the answer options and their backgrounds are removed, the floor is
        /// lowered to the screen edge and the side walls are enabled.
        /// </summary>
        private void startPayoff()
        {
            state = State.PAYOFF;

            Transform element;

            for (int i = 0; i < elements.Count; ++i)
            {
                element = elements[i].gameObject.transform;
                DumboView view = element.GetComponent<DumboView>();
                view.setState(DumboView.State.PAYOFF);
                view.happy(0);
                EnableDrag(element.gameObject, true);
                element.GetComponent<Rigidbody>().AddForce(Vector3.up * 300, ForceMode.Force);
            }
            // Object.Destroy takes effect at the end of the frame, so the child count stays stable
            // while the loop walks the indices.
            for (int i = 0; i < answerContainer.transform.GetChildCount(); ++i)
            {
                GameObject.Destroy(answerContainer.transform.GetChild(i).gameObject);
            }
            pieceBg0.SetActive(false);
            pieceBg1.SetActive(false);
            pieceBg2.SetActive(false);
            wallBottom.transform.localPosition = new Vector3(0,
                                                             (-fullOrthoHeight / 2),
                                                             transform.position.z);

            enableWalls(true);
            PlaySoundById(payoffStartSoundId);
        }

        private void RemoveHint()
        {
        }

        /// <summary>
        /// Starts each character's happy animation, staggered by half a second per position.
        /// </summary>
        private void playPayoffIntro()
        {
            Transform element;

            for (int i = 0; i < elements.Count; ++i)
            {
                element = elements[i].gameObject.transform;
                DumboView view = element.GetComponent<DumboView>();
                view.happy(0.5f * (float)i);
            }

        }

        /// <summary>
        /// Slides the pattern container to x = 2000 over one second; transitionIn runs only after
        /// the slide finishes, so the old pattern is off screen before it is destroyed.
        /// </summary>
        private void transitionOut()
        {
            Go.defaultEaseType = GoEaseType.BackIn;
            Transform container = patternContainer.transform;
            var positionProperty = new PositionTweenProperty(new Vector3(2000, container.position.y, container.position.z), false);
            GoTweenConfig goTweenConfig = new GoTweenConfig();
            goTweenConfig.addTweenProperty(positionProperty);
            GoTween goTween = new GoTween(container.transform, 1.0f, goTweenConfig);
            goTween.setOnCompleteHandler(delegate (AbstractGoTween c)
            {
                transitionIn();
            });
            Go.addTween(goTween);

            DestroyWrongAnswers();
        }

        /// <summary>
        /// Removes only the children whose data is not the correct piece; the correct piece has
        /// already been reparented into the pattern or is still being dropped.
        /// </summary>
        private void DestroyWrongAnswers()
        {
            for (int i = 0; i < answerContainer.transform.GetChildCount(); ++i)
            {
                Transform child = answerContainer.transform.GetChild(i);
                if (!child.GetComponent<DumboView>().data.isCorrect)
                {
                    GameObject.Destroy(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Rebuilds the puzzle for the next round. It destroys the old pattern, clears every shared
        /// list and the colour index so GeneratePattern starts from empty state, and then slides
        /// the new pattern in from x = -2000 to the origin.
        /// </summary>
        private void transitionIn()
        {
            setDifficulities();
            resetContainers();
            answerContainer.transform.position = new Vector3(0, 0, 0);
            patternContainer.transform.position = new Vector3(0, 0, 0);

            colors.Shuffle();
            nextColorIndex = 0;
            elements.Clear();
            answers.Clear();
            colorsDescInPattern.Clear();
            missingPieceVO = null;
            slot = null;

            GeneratePattern();

            Go.defaultEaseType = GoEaseType.BackOut;
            Transform container = patternContainer.transform;
            container.transform.position = new Vector3(-2000, container.transform.position.y, container.transform.position.z);
            var positionProperty = new PositionTweenProperty(new Vector3(0, 0, 0), false);
            GoTweenConfig goTweenConfig = new GoTweenConfig();
            goTweenConfig.addTweenProperty(positionProperty);
            GoTween goTween = new GoTween(container.transform, 1.0f, goTweenConfig);
            goTween.setOnCompleteHandler(delegate (AbstractGoTween c)
            {
                // Interaction is enabled as soon as the introduction is started, without the
                // 5-second wait used on the first visit.
                PlayPatternIntroduction();
                EnablePuzzleInteraction();

            });
            Go.addTween(goTween);
        }

        /// <summary>
        /// Its callback, AudioFirstVisitCallbackPlayInro, has an empty body.
        /// </summary>
        private void PlayFirstInstruction()
        {
            SoundEventData data = new SoundEventData(startSoundId, AudioFirstVisitCallbackPlayInro, -1);
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
        }

        /// <summary>
        /// Plays the row as a sequence spaced 0.5 seconds apart; each character says its name,
        /// except the missing piece, which triggers PlayMissingSound instead. For example, with the
        /// missing piece at index 8, its sound plays after 4 seconds.
        /// </summary>
        private void PlayPatternIntroduction()
        {
            isIntroFinish = false;
            for (int i = 0; i < elements.Count; ++i)
            {
                GameObject element = elements[i].gameObject;
                if (element.GetComponent<DumboView>().data.isCorrect)
                {
                    Invoke("PlayMissingSound", i * 0.5f);
                }
                else
                {
                    element.GetComponent<DumboView>().sayMyName(i * 0.5f);
                }
            }
        }

        /// <summary>
        /// Destroying the children also removes the previous round's placed answer piece and any
        /// leftover slot.
        /// </summary>
        private void resetContainers()
        {
            for (int i = 0; i < patternContainer.transform.GetChildCount(); ++i)
            {
                GameObject.Destroy(patternContainer.transform.GetChild(i).gameObject);
            }
        }


        /// <summary>
        /// Every branch uses a group of 3. Rounds 0 to 3 build DOUBLE patterns, and rounds 5 and
        /// above build SINGLE patterns. Round 4 matches no branch, so it keeps the previous values.
        /// </summary>
        private void setDifficulities()
        {
            if (rounds < 2)
            {
                elementsInGroupCount = 3;
                type = PaterrnType.DOUBLE;
            }

            if (rounds >= 2 && rounds < 4)
            {
                elementsInGroupCount = 3;
                type = PaterrnType.DOUBLE;
            }

            if (rounds >= 5)
            {
                elementsInGroupCount = 3;
                type = PaterrnType.SINGLE;
            }

        }


        /// <summary>
        /// Runs only in payoff. Characters fall back to idle after 6 seconds without a press, and
        /// any character that has passed a wall position is teleported back to its initPos.
        /// </summary>
        private void FixedUpdate()
        {
            if (state == State.PAYOFF)
            {
                if (Time.time - lastInteraction > 6)
                {
                    SetDumboInterctive(false);
                }

                for (int i = 0; i < elements.Count; ++i)
                {
                    if (elements[i].gameObject.transform.position.y < wallBottom.transform.position.y ||
                        elements[i].gameObject.transform.position.y > wallTop.transform.position.y ||
                        elements[i].gameObject.transform.position.x > wallRight.transform.position.x ||
                        elements[i].gameObject.transform.position.x < wallLeft.transform.position.x)
                    {
                        elements[i].gameObject.transform.position = elements[i].gameObject.GetComponent<DumboView>().initPos;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one group of characters, repeats it to nine, lays the row out, takes one piece
        /// out as the answer and adds distractors. Those last steps must run in this order because
        /// each one reads the lists the step before it filled.
        /// </summary>
        private void GeneratePattern()
        {
            PayoffDumboColorVO colorVO = null;

            for (int i = 0; i < elementsInGroupCount; ++i)
            {
                switch (type)
                {
                    // SINGLE uses three new colours, such as A B C, and adds nothing to
                    // colorsDescInPattern, so distractors then come from getNewColor.
                    case PaterrnType.SINGLE:
                        colorVO = getNewColor();
                        break;

                    // DOUBLE keeps the first colour for position 1. With colours A and B the group
                    // becomes A A B, and colorsDescInPattern holds A and B.
                    case PaterrnType.DOUBLE:
                        if (i != 1)
                        {
                            colorVO = getNewColor();
                            colorsDescInPattern.Add(colorVO);
                        }
                        break;

                    case PaterrnType.TRIPLE:
                        if (i == 0)
                            colorVO = getNewColor();
                        colorsDescInPattern.Add(colorVO);
                        if (i == 3)
                            colorVO = getNewColor();
                        colorsDescInPattern.Add(colorVO);
                        break;
                }

                // Each character gets its own data object linked both from the view and from the
                // elements list, and starts out marked incorrect.
                GameObject goElement = GameObject.Instantiate(colorVO.prefab);
                DumboView view = goElement.GetComponent<DumboView>();
                PayoffDumboAnswerVO p = new PayoffDumboAnswerVO(goElement);
                p.color = colorVO;
                p.isCorrect = false;
                view.data = p;
                elements.Add(p);
            }

            CopyGroupToPattern();

            PlaceElements();

            PickMissingPiece();

            PlaceAnswers();
        }

        /// <summary>
        /// Copies colours from the front of the growing list. With a group of 3, index 3 copies 0,
        /// 4 copies 1, 5 copies 2 and 6 copies 3, so A A B becomes A A B A A B A A B.
        /// </summary>
        private void CopyGroupToPattern()
        {
            var aux = 0;

            for (var i = elements.Count; i < 9; ++i)
            {
                PayoffDumboAnswerVO p = elements[aux];
                GameObject goElement = GameObject.Instantiate(p.color.prefab);
                DumboView view = goElement.GetComponent<DumboView>();

                PayoffDumboAnswerVO pp = new PayoffDumboAnswerVO(goElement);
                pp.color = p.color;
                pp.isCorrect = false;
                view.data = pp;
                elements.Add(pp);
                aux++;
            }
        }

        private void EnableDrag(GameObject obj, bool value)
        {
            obj.GetComponent<Draggable>().dragEnabled = value;
        }

        /// <summary>
        /// Lays the nine characters out left to right. For example, with a width of 100, position 2
        /// gets x = 8565 + 200 + 60 = 8825. Each position gets a note sound from "note0" to
        /// "note8".
        /// </summary>
        private void PlaceElements()
        {
            for (int i = 0; i < elements.Count; ++i)
            {
                GameObject goElement = elements[i].gameObject;
                DumboView view = goElement.GetComponent<DumboView>();
                goElement.name = "character";

                view.setState(DumboView.State.PUZZLE);

                goElement.transform.parent = patternContainer.transform;
                goElement.transform.localPosition = new Vector3(8565 + goElement.GetComponent<Renderer>().bounds.size.x * i + padding * i, -10800, 900);
                EnableDrag(goElement, false);
                view.setNoteSoundID("note" + i + "");

                // The world position is stored after parenting; this is where pieces return after
                // a failed drop or after leaving the walls in payoff.
                view.initPos = goElement.transform.position;

                goElement.GetComponent<Rigidbody>().detectCollisions = true;
                goElement.GetComponent<Rigidbody>().useGravity = true;
            }
        }



        /// <summary>
        /// In round 0 the missing piece is always the last one; later it is random, and
        /// Random.Range with integers excludes elements.Count. The chosen piece loses gravity and
        /// collision and becomes draggable, and a grey, eyeless slot is placed where it stood.
        /// </summary>
        private void PickMissingPiece()
        {
            int index;
            if (rounds == 0)
                index = elements.Count - 1;
            else
                index = Mathf.FloorToInt(UnityEngine.Random.Range(0, elements.Count));
            missingPieceVO = elements[index];
            missingPieceVO.gameObject.GetComponent<Rigidbody>().detectCollisions = false;
            missingPieceVO.gameObject.GetComponent<Rigidbody>().useGravity = false;
            missingPieceVO.isCorrect = true;
            DumboView mpView = missingPieceVO.gameObject.GetComponent<DumboView>();
            EnableDrag(missingPieceVO.gameObject, true);

            missingPieceVO.isAnswerOption = true;
            answers.Add(missingPieceVO);

            elements[index] = missingPieceVO;

            slot = GameObject.Instantiate(emptySlotPrefab);
            tk2dSprite slotSprite = slot.GetComponent<tk2dSprite>();
            DumboView view = slot.GetComponent<DumboView>();
            slotSprite.color = new Color(0.3f, 0.3f, 0.3f, 1);
            EnableDrag(slot, false);
            slot.transform.parent = patternContainer.transform;
            slot.transform.position = missingPieceVO.gameObject.transform.position;
            view.enableEyes(false);
        }

        /// <summary>
        /// Adds two distractor options, shuffles them with the correct piece and puts each at one
        /// of the three answer positions at depth 899. Calling init moves the correct piece out of
        /// the row as well. In round 0 the answers stay hidden until EnablePuzzleInteraction.
        /// </summary>
        private void PlaceAnswers()
        {
            PayoffDumboColorVO colorVO = getDistractorColorId();
            GameObject goElement = GameObject.Instantiate(colorVO.prefab);
            PayoffDumboAnswerVO p = new PayoffDumboAnswerVO(goElement);
            DumboView view = goElement.GetComponent<DumboView>();

            view.setState(DumboView.State.PUZZLE);
            goElement.gameObject.GetComponent<Rigidbody>().detectCollisions = false;
            EnableDrag(goElement.gameObject, true);
            goElement.gameObject.GetComponent<Rigidbody>().useGravity = false;
            p.color = colorVO;
            p.isCorrect = false;
            p.gameObject = goElement;
            p.isAnswerOption = true;

            view.data = p;
            answers.Add(p);

            colorVO = getDistractorColorId();
            goElement = GameObject.Instantiate(colorVO.prefab);
            p = new PayoffDumboAnswerVO(goElement);
            view = goElement.GetComponent<DumboView>();
            view.setState(DumboView.State.PUZZLE);
            goElement.gameObject.GetComponent<Rigidbody>().detectCollisions = false;
            goElement.gameObject.GetComponent<Rigidbody>().useGravity = false;
            EnableDrag(goElement.gameObject, true);
            p.color = colorVO;
            p.isAnswerOption = true;
            p.isCorrect = false;
            p.gameObject = goElement;


            view.data = p;
            answers.Add(p);

            // Shuffling keeps the correct piece from always taking the first answer position.
            answers.Shuffle();

            for (var i = 0; i < answers.Count; ++i)
            {
                GameObject go = answers[i].gameObject;
                view = go.GetComponent<DumboView>();

                switch (i)
                {
                    case 0:
                        view.init(new Vector3(answerPos0.x, answerPos0.y, 899));
                        break;
                    case 1:
                        view.init(new Vector3(answerPos1.x, answerPos1.y, 899));
                        break;
                    case 2:
                        view.init(new Vector3(answerPos2.x, answerPos2.y, 899));
                        break;
                }
                go.transform.parent = answerContainer.transform;
            }
            if (rounds == 0)
            {
                enableAnswers(false);
            }

        }

        /// <summary>
        /// Shows or hides the answer options by toggling only their renderers, so their other
        /// components are left as they are.
        /// </summary>
        private void enableAnswers(bool value)
        {
            for (int i = 0; i < answers.Count; ++i)
            {
                GameObject go = answers[i].gameObject;
                go.GetComponent<Renderer>().enabled = value;
            }

        }

        /// <summary>
        /// Returns the first pattern colour that no answer uses yet, and otherwise a new colour.
        /// For example, in A A B with A missing, the first distractor is B; A and B are then both
        /// taken, so the second comes from getNewColor.
        /// </summary>
        private PayoffDumboColorVO getDistractorColorId()
        {
            for (int i = 0; i < colorsDescInPattern.Count; ++i)
            {
                bool doesNotExistsInAnswers = true;
                for (int j = 0; j < answers.Count; ++j)
                {
                    if (answers[j].color.colorName == colorsDescInPattern[i].colorName)
                    {
                        doesNotExistsInAnswers = false;
                    }
                }
                if (doesNotExistsInAnswers)
                {
                    return colorsDescInPattern[i];
                }
            }
            return getNewColor();
        }

        /// <summary>
        /// Steps through the shuffled list with wraparound: from index 7 with eight colours, 8 % 8
        /// gives 0.
        /// </summary>
        private PayoffDumboColorVO getNewColor()
        {
            nextColorIndex++;
            nextColorIndex %= colors.Count;
            return colors[nextColorIndex];
        }

        /// <summary>
        /// Clears the sound flag set by PlaySoundById, which allows wrong-drop feedback to play
        /// again.
        /// </summary>
        public void AudioCallback()
        {
            soundPlaying = false;
        }

        /// <summary>
        /// Runs after the opening sound: it plays the introduction, then after 5 seconds enables
        /// the puzzle and plays the start instruction.
        /// </summary>
        private void AudioFirstVisitCallback()
        {
             PlayPatternIntroduction();
             Invoke("EnablePuzzleInteraction", 5.0f);
             Invoke("PlayFirstInstruction", 5.0f);
        }

        private void AddPuzzleHint()
        {
        }

        private void AudioFirstVisitCallbackPlayInro()
        {
        }

        /// <summary>
        /// Opens the puzzle to drops by setting isIntroFinish and showing the answer backgrounds
        /// and options.
        /// </summary>
        private void EnablePuzzleInteraction()
        {
            isIntroFinish = true;
            pieceBg0.SetActive(true);
            pieceBg1.SetActive(true);
            pieceBg2.SetActive(true);

            enableAnswers(true);

        }


        /// <summary>
        /// Skips answers whose objects have been destroyed, since Unity's equality check reports
        /// destroyed objects as null.
        /// </summary>
        private void resetAnswersGlow()
        {
            for (int i = 0; i < answers.Count; ++i)
            {
                if (answers[i].gameObject != null)
                {
                    answers[i].gameObject.GetComponent<Renderer>().material.SetColor("_GlowColorMult", new Color(1.0f, 1.0f, 1.0f, 0.0f));
                }
            }
        }

        /// <summary>
        /// Uses AudioCallback but does not set soundPlaying.
        /// </summary>
        private void PlayMissingSound()
        {
            SoundEventData data = new SoundEventData("sound0", AudioCallback, -1);
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
        }

        /// <summary>
        /// Marks a sound as playing before the play request is sent, so OnCheckAnswer suppresses
        /// feedback until AudioCallback clears the flag.
        /// </summary>
        private void PlaySoundById(string id)
        {
            soundPlaying = true;
            SoundEventData data = new SoundEventData(id, AudioCallback, -1);
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
        }
    }
}
