/*
 * Builds and runs the ocean menu: a corner button that slides a tray of puzzle icons on and off
 * screen, a home button and background music. Awake scales sizes by aspect ratio. Start then
 * builds the button, the slider, the icons parented to it and the home button, each step reading
 * objects made before it. Update eases the slider toward its open or collapsed x, closes it after
 * a timeout and, while the tray is forced open, punches the icons in turn. Icon clicks either show
 * the purchase screen for locked puzzles or hide the tray, stop the music and forward the event.
 */
using System.Collections.Generic;

using Assets.scripts.game.view.menu;

using com.eltetro;

using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;

using UnityEngine;

namespace com.eltetro {
    public class GameMenuView : EventView {
        /// <summary>
        /// Has two roles. It is a 0.2 growth factor for the highlight and tray sprites (200 becomes
        /// 240), and it is the fraction of the remaining gap the slider covers each frame in
        /// Update.
        /// </summary>
        const float TrayEase = 4f / 20;
        /// <summary>
        /// Seconds after the tray opens before Update closes it, unless the tray is forced open.
        /// </summary>
        const float TrayTimeout = 6f;
        /// <summary>
        /// Base gap between neighbouring icons; it is doubled on either side of the octopus.
        /// </summary>
        const float ItemSpacing = 40;

        /// <summary>
        /// Seconds after Start after which the highlight interval drops from
        /// DefaultTimeBetweenHighlights to QuickTimeBetweenHighlights.
        /// </summary>
        const float TimeToQuickHighlights = 10f;
        const float DefaultTimeBetweenHighlights = 2f;
        const float QuickTimeBetweenHighlights = 1f;

        const string MaterialPath = "materials/transparentparticle";
        const string ButtonTexture = "aquarium/UI/PuzzleButton";
        const string ButtonHighlightTexture = "aquarium/UI/UpperTrayCircleHighlight";
        const string TrayMiddleTexture = "aquarium/UI/UpperTrayMiddle";
        const string HomeButtonTexture = "aquarium/UI/HomeButton";

        AndroidBackButtonBehaviour BackButton;

        /// <summary>
        /// Aspect-ratio scale set in Awake; it stays 1.3 when the screen matches none of the 3:2,
        /// 4:3 or 16:9 cases.
        /// </summary>
        float Multiplicator = 1.3f;
        /// <summary>
        /// Both sizes are scaled in place in Awake, which therefore must run before the Create
        /// methods read them.
        /// </summary>
        float BasicBaseSize = 200;
        float ItemSize = 0.55f;

        GameObject _trayButton;
        GameObject _scrollableTray;
        GameObject _slider;
        /// <summary>
        /// Icons in creation order; this order sets both the left-to-right layout and the highlight
        /// sequence.
        /// </summary>
        List<GameMenuItem> _items = new List<GameMenuItem> ();
        float _timeBetweenHighlights = DefaultTimeBetweenHighlights;
        /// <summary>
        /// Index of the next icon to punch; it may equal _items.Count until HighlightNextItem wraps
        /// it to 0.
        /// </summary>
        int _currentHighlightItem = 0;
        float _lastHighlight;
        float _menuStart;

        /// <summary>
        /// Slider position captured at creation; the closed tray eases back to this x, and HideTray
        /// snaps to it.
        /// </summary>
        Vector3 _collapsedPositon = new Vector3 ();
        bool _trayShowing;
        /// <summary>
        /// realtimeSinceStartup when the tray last opened, used for the auto-close timeout.
        /// </summary>
        float _trayShowStart;

        float _screenWidth;
        float _screenHeight;

        /// <summary>
        /// Set by Start so that OnEnable, which Unity runs before Start on first activation, does
        /// not start the music a second time.
        /// </summary>
        bool _hasStarted = false;

        GameObject _homeButton;

        protected override void Awake () {
            BackButton = GameObject.FindObjectOfType<AndroidBackButtonBehaviour> ();
            float aspectRatio = (float) Screen.width / Screen.height;
            // Each aspect test allows a 0.1 tolerance and the first match wins, so a 1.42 ratio
            // counts as 3:2 rather than 4:3.
            if (Mathf.Abs (aspectRatio - 1.5f) < 0.1f) {
                Multiplicator = 1.15f;

            } else if (Mathf.Abs (aspectRatio - 4f / 3) < 0.1f) {
                Multiplicator = 1f;

            } else if (Mathf.Abs (aspectRatio - 16f / 9) < 0.1f) {
                Multiplicator = 1.38f;
            }
            // ItemSize becomes 0.55 × 5/6 ≈ 0.458 and then, on a 16:9 screen, × 1.38 ≈ 0.632,
            // while BasicBaseSize becomes 200 × 1.38 = 276.
            ItemSize *= 5f;
            ItemSize /= 6f;
            BasicBaseSize *= Multiplicator;
            ItemSize *= Multiplicator;
        }

        protected override void Start () {
            base.Start ();
            _hasStarted = true;
            PlayAudio ();
            // orthographicSize is half the camera's view height, so this is the full visible
            // height in world units; the width follows from the camera aspect.
            _screenHeight = GameMenuCamera.main.orthographicSize * 2;
            _screenWidth = _screenHeight * GameMenuCamera.main.aspect;
            // The order matters: CreateTray positions the slider from _trayButton, and
            // CreateMenuItems parents the icons to that slider.
            CreateButton ();
            CreateTray ();
            CreateMenuItems ();
            CreateHomeButton ();
            // Checked after CreateTray, which resets _trayShowing to false, so a forced-open tray
            // starts open.
            if (AquariumSpaw.instance.ForcePuzzleTrayOpen) {
                _trayShowing = true;
            }
            // The three timers start together, so the timeout, the highlight interval and the
            // quick-highlight switch all count from menu entry.
            _trayShowStart = Time.realtimeSinceStartup;
            _lastHighlight = Time.realtimeSinceStartup;
            _menuStart = Time.realtimeSinceStartup;
            Prime31.FlurryAnalytics.logEvent ("Entered Ocean", false);

        }

        void CreateButton () {
            // Places the tray button down and to the left of the top-right camera anchor: with a
            // base size of 200 it sits 140 left of and 200 below the anchor.
            GameObject anchor = GameMenuCamera.main.transform.Find ("anchorTR").gameObject;

            float baseSize = BasicBaseSize;
            _trayButton = MeshTools.MakeSprite ("tray.button", ButtonTexture, MaterialPath, baseSize);
            _trayButton.transform.parent = gameObject.transform;
            _trayButton.transform.position = new Vector3 (
                                                 anchor.transform.position.x - (baseSize * 0.7f),
                                                 anchor.transform.position.y - (baseSize * 1f),
                                                 0);
            // Adds a collider and an input listener so that a press on the button calls
            // TriggerDown, which toggles the tray.
            _trayButton.AddComponent<SphereCollider> ();
            InputDetectable listener = _trayButton.AddComponent<InputDetectable> ();
            listener.dispatcher.AddListener (InputEvent.DOWN, TriggerDown);
            // The highlight ring and tray-middle piece are 20% larger than the button, for example
            // 240 for a 200 button, and are its children so they move with it.
            baseSize += baseSize * TrayEase;
            GameObject highlight = MeshTools.MakeSprite ("button.highlight", ButtonHighlightTexture, MaterialPath, baseSize);
            highlight.transform.parent = _trayButton.transform;
            highlight.transform.localPosition = Vector3.zero;
            GameObject trayCenter = MeshTools.MakeSprite ("button.right", TrayMiddleTexture, MaterialPath, baseSize);
            trayCenter.transform.parent = _trayButton.transform;
            // The tray-middle x offset depends on the aspect ratio; for other ratios no offset is
            // set here.
            float aspectRatio = (float) Screen.width / Screen.height;
            if (Mathf.Abs (aspectRatio - 1.5f) < 0.1f) {
                trayCenter.transform.localPosition = new Vector3 (145f, 0, 0);
            }else if (Mathf.Abs (aspectRatio - 4f / 3) < 0.1f) {
                trayCenter.transform.localPosition = new Vector3 (125f, 0, 0);
            }else if (Mathf.Abs (aspectRatio - 16f / 9) < 0.1f) {
                trayCenter.transform.localPosition = new Vector3 (165f, 0, 0);
            }
        }

        void CreateTray () {
            // Builds the sliding tray container. Its start position, 200 right of and 1 behind the
            // button, is stored as the collapsed position that Update and HideTray return to.
            float baseSize = BasicBaseSize;
            _slider = new GameObject ("slider");
            _slider.transform.parent = gameObject.transform;
            _slider.transform.position = _trayButton.transform.position + new Vector3 (200, 0, 1);
            _collapsedPositon = _slider.transform.position;

            baseSize += baseSize * TrayEase;
            GameObject trayLeft = MeshTools.MakeSprite ("slider.left", ButtonHighlightTexture, MaterialPath, baseSize);
            trayLeft.transform.parent = _slider.transform;
            trayLeft.transform.localPosition = Vector3.zero;
            // The later assignment is the one that holds: the left cap ends at local (0, 0, 1).
            trayLeft.transform.localPosition = new Vector3 (0, 0, 1);
            GameObject trayCenter = MeshTools.MakeSprite ("slider.middle", TrayMiddleTexture, MaterialPath, baseSize);
            trayCenter.transform.parent = _slider.transform;
            // The middle strip is stretched 10 / Multiplicator wide, about 7.25 at 16:9, and
            // placed 1200 to the right.
            trayCenter.transform.localScale = new Vector3 (10 / Multiplicator, 1, 1);
            trayCenter.transform.localPosition = new Vector3 (1200, 0, 1);
            _trayShowing = false;
        }

        void CreateHomeButton () {
            // Builds the home button at half the base size and parents it to the top-left anchor,
            // offset right by 0.7 and down by 0.95 of its size; a base of 100 gives 70 right and
            // 95 down.
            float baseSize = BasicBaseSize / 2;
            _homeButton = MeshTools.MakeSprite ("button.home", HomeButtonTexture, MaterialPath, baseSize);
            _homeButton.AddComponent<SphereCollider> ();
            GameObject anchor = GameMenuCamera.main.transform.Find ("anchorTL").gameObject;
            _homeButton.transform.parent = anchor.transform;
            _homeButton.transform.position = new Vector3 (
                                                 anchor.transform.position.x + (baseSize * 0.7f),
                                                 anchor.transform.position.y - (baseSize * 0.95f),
                                                 0);
            float aspectRatio = (float) Screen.width / Screen.height;
            // 3:2 and 16:9 screens get a 1.4 scale and an extra 30 units to the right; 4:3 keeps
            // scale 1.
            if (Mathf.Abs (aspectRatio - 1.5f) < 0.1f) {
                _homeButton.transform.localScale = new Vector3 (1.4f, 1.4f, 1.0f);
                _homeButton.transform.position += new Vector3 (30, 0f, 0f);
            }else if (Mathf.Abs (aspectRatio - 4f / 3) < 0.1f) {
                _homeButton.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
            }else if (Mathf.Abs (aspectRatio - 16f / 9) < 0.1f) {
                _homeButton.transform.localScale = new Vector3 (1.4f, 1.4f, 1.0f);
                _homeButton.transform.position += new Vector3 (30, 0f, 0f);
            }
            // A press reloads the start screen through TriggerStartScreen.
            InputDetectable listener = _homeButton.AddComponent<InputDetectable> ();
            listener.dispatcher.AddListener (InputEvent.DOWN, TriggerStartScreen);
        }

        void TriggerStartScreen (IEvent evt) {
            GameScene.MAIN.contextDispatcher.Dispatch (MainEvent.RELOAD_START_SCREEN);

        }

        void OnApplicationPause (bool pause) {
            // Pausing records the time. On resume, a pause longer than the stored threshold
            // returns to the title screen. PlayerPrefs.GetFloat yields 0 for a missing key, in
            // which case any pause counts.
            if (pause) {
                suspendTime = Time.realtimeSinceStartup;
            } else {

                var duration = Time.realtimeSinceStartup - suspendTime;
                if (duration > PlayerPrefs.GetFloat ("DurationSpendInSuspentionNeededToReturnToTitleScreen")) {
                    // The ocean data is cleared first unless the stored save flag reads true.
                    // bool.Parse accepts only True or False, ignoring case, and throws on anything
                    // else, including an empty string.
                    if (!bool.Parse (PlayerPrefs.GetString (IntroUIController.SaveOceanKey))) {
                        AquariumSpaw.instance.ClearData ();
                    }
                    GameScene.MAIN.contextDispatcher.Dispatch (MainEvent.RELOAD_START_SCREEN);
                }

            }
        }

        /// <summary>
        /// Written when the app pauses and read when it resumes.
        /// </summary>
        float suspendTime;

        void TriggerDown (IEvent evt) {
            // Every press plays a click and then toggles the tray. Closing also clears the
            // forced-open flag, so the timeout applies again, and resets each icon's scale in case
            // a highlight punch was mid-way.
            SoundEventData se = new SoundEventData ("click");
            GameScene.MAIN.contextDispatcher.Dispatch (SoundEvent.PLAY, se);
            if (_trayShowing) {
                _trayShowing = false;
                AquariumSpaw.instance.ForcePuzzleTrayOpen = false;
                for (int a = 0; a < _items.Count; a++) {
                    _items [a].transform.localScale = new Vector3 (ItemSize, ItemSize, ItemSize);
                }
                se = new SoundEventData ("trayclose");
                GameScene.MAIN.contextDispatcher.Dispatch (SoundEvent.PLAY, se);
            } else {
                _trayShowing = true;
                // Restarting the timer gives the opened tray a fresh six seconds before Update
                // closes it.
                _trayShowStart = Time.realtimeSinceStartup;
                se = new SoundEventData ("trayopen");
                GameScene.MAIN.contextDispatcher.Dispatch (SoundEvent.PLAY, se);
            }

        }

        public void Update () {
            // Each frame the slider moves 20% of the remaining distance to its target, so a
            // 1000-unit gap shrinks to 800, then 640, and so on.
            float positionToHave;
            if (_trayShowing) {
                float offscreenfrom = 250;
                float aspectRatio = (float) Screen.width / Screen.height;
                if (Mathf.Abs (aspectRatio - 1.5f) < 0.1f) {
                    offscreenfrom = 340;
                } else if (Mathf.Abs (aspectRatio - 4f / 3) < 0.1f) {
                    offscreenfrom = 250;
                } else if (Mathf.Abs (aspectRatio - 16f / 9) < 0.1f) {
                    offscreenfrom = 510;
                }

                // The open target is one screen width left of the collapsed x plus an
                // aspect-dependent margin. For example, a collapsed x of 600 and a width of 1000
                // at 4:3 give 600 − 1000 + 250 = −150.
                positionToHave = _collapsedPositon.x - _screenWidth + offscreenfrom;
            } else {

                positionToHave = _collapsedPositon.x;
            }
            _slider.transform.position = new Vector3 (_slider.transform.position.x + ((positionToHave - _slider.transform.position.x) * TrayEase),
                                                      _slider.transform.position.y,
                                                      _slider.transform.position.z);
            // A forced-open tray never times out; otherwise the tray closes six seconds after it
            // last opened.
            if (!AquariumSpaw.instance.ForcePuzzleTrayOpen && Time.realtimeSinceStartup - _trayShowStart > TrayTimeout) {
                _trayShowing = false;
            }
            // Highlights run only while the tray is forced open, one icon per interval.
            if (AquariumSpaw.instance.ForcePuzzleTrayOpen && Time.realtimeSinceStartup > _lastHighlight + _timeBetweenHighlights) {
                HighlightNextItem ();
                _lastHighlight = Time.realtimeSinceStartup;
            }
            // After ten seconds in the menu the interval drops from 2 to 1 second and stays there.
            if (Time.realtimeSinceStartup > _menuStart + TimeToQuickHighlights) {
                _timeBetweenHighlights = QuickTimeBetweenHighlights;
            }
        }

        public void OnEnable () {
            // Restarts the music when the view is re-enabled; the first enable is skipped because
            // Start plays the music itself.
            if (!_hasStarted) {
                return;
            }
            PlayAudio ();
        }

        void PlayAudio () {
            // Does nothing unless the music preference parses as true. Otherwise it stops the surf
            // and highlife2 loops and schedules PlayBackgroundMusic one second later. Invoke finds
            // the method by name, so the string must match the method's name.
            bool playmusic = bool.Parse (PlayerPrefs.GetString (IntroUIController.PlayMusicKey));
            if (!playmusic) {
                return;
            }

            SoundLoopData parameters = new SoundLoopData ("surf", SoundLoopDataCallback, fadeMode: SoundLoopData.FadeMode.EaseInOut, fadeInTime: 0.25f, fadeOutTime: 0f);
            GameScene.MAIN.contextDispatcher.Dispatch (SoundLoopEvent.KILL, parameters);
            parameters = new SoundLoopData ("highlife2", SoundLoopDataCallback);
            GameScene.MAIN.contextDispatcher.Dispatch (SoundLoopEvent.KILL, parameters);

            Invoke ("PlayBackgroundMusic", 1f);
        }

        void PlayBackgroundMusic () {

            // Starts highlife2 at low volume. Once its player exists, it adds a crossfader between
            // that loop's source and a second, looping deep-music source that starts at volume 0.
            SoundLoopData parameters = new SoundLoopData ("highlife2", SoundLoopDataCallback, volume: 0.1f, fadeMode: SoundLoopData.FadeMode.EaseInOut, fadeInTime: 0f, fadeOutTime: 0.3f, startPos: 0.75f);
            parameters.afterInitialization = (playback, source) => {

                AquariumAudioCrossfader fader = playback.AddComponent<AquariumAudioCrossfader> ();
                fader.firstAudioSource = source;

                AudioSource deepSource = playback.AddComponent<AudioSource> ();
                AudioClip clip = Resources.Load ("sounds/music/deepmusic") as AudioClip;
                deepSource.clip = clip;
                deepSource.loop = true;
                deepSource.volume = 0f;
                deepSource.Play ();
                fader.secondAudioSource = deepSource;
            };
            GameScene.MAIN.contextDispatcher.Dispatch (SoundLoopEvent.PLAY, parameters);
        }

        void CreateMenuItems () {
            // Creates six icons: reef and octopus carry no product id, and the other four are
            // tagged with the puzzlepack id.
            string puzzlepack = "puzzlepack";
            AddIcon ("reef", _slider.transform, null);
            AddIcon ("octopus", _slider.transform, null);
            AddIcon ("herring", _slider.transform, puzzlepack);
            AddIcon ("orca", _slider.transform, puzzlepack);
            AddIcon ("boat", _slider.transform, puzzlepack);
            AddIcon ("submarine", _slider.transform, puzzlepack);


            foreach (GameMenuItem item in _items) {
                item.transform.localScale = new Vector3 (ItemSize, ItemSize, 1f);
            }
            // Icons are laid out side by side along the slider: each icon's x is the previous x
            // plus both half-widths plus the spacing. With reef at 80, half-widths of 30 and 36
            // and the doubled gap of 80 next to octopus, octopus lands at 80 + 30 + 80 + 36 = 226.
            _items [0].transform.localPosition = new Vector3 (80, 0, 0);
            for (int a = 1; a < _items.Count; a++) {
                Transform trans = _items [a - 1].transform;
                float thisSpacing = ItemSpacing;
                Debug.Log (trans.name + "||" + _items [a].name);
                // The gap is doubled on both sides of the octopus, and the octopus sprite itself
                // is enlarged by 1.2.
                if (trans.name == "octopus" || _items [a].name == "octopus") {
                    thisSpacing *= 2;
                }
                if (_items [a].name == "octopus") {
                    _items [a].GetComponent<tk2dSprite> ().scale *= 1.2f;
                }
                _items [a].transform.localPosition = new Vector3 (trans.localPosition.x + trans.GetComponent<Collider>().bounds.extents.x + thisSpacing + _items [a].GetComponent<Collider>().bounds.extents.x, 0, 0);
            }
        }

        void AddIcon (string spriteName, Transform parent, string productID) {
            // Each icon is a new GameObject under the slider carrying a GameMenuItem set up with
            // the sprite name and product id. Its click goes to OnItemClick, and its place in the
            // list follows call order.
            GameObject go = new GameObject ();
            go.transform.parent = parent;
            GameMenuItem gmi = go.AddComponent<GameMenuItem> ();
            gmi.Init (spriteName, productID);
            gmi.Dispatcher.AddListener (InputEvent.CLICK, OnItemClick);
            _items.Add (gmi);
        }

        void OnItemClick (IEvent e) {
            // The event data is the clicked puzzle's name. The four pack puzzles require the
            // puzzlepack flag under Purchases in the persisted Game store, and they count as
            // locked when the flag is absent.
            string puzzleName = (string) e.data;

            //check purchases here
            if (puzzleName == "herring" || puzzleName == "orca" || puzzleName == "boat" || puzzleName == "submarine") {
                KeyValueStorage.KeyValueStore data = KeyValueStorage.KeyValueStore.PersistendStoreNamed ("Game");

                bool isUnlocked = data ["Purchases"].GetField<bool> ("puzzlepack", false);
                // A locked click plays a sound, reuses any IAP view already in the scene or
                // instantiates one from its Resources prefab, and fades it in. It then returns
                // here, so the event is not passed on.
                if (!isUnlocked) {
                    SoundEventData sed = new SoundEventData ("genericpositive", SoundLoopDataCallback, singleChannel: "NomuteChannel");
                    GameScene.MAIN.contextDispatcher.Dispatch (SoundEvent.PLAY, sed);
                    IAPViewBehaviour iap = FindObjectOfType<IAPViewBehaviour> ();
                    if (iap == null) {
                        GameObject prefab = Resources.Load<GameObject> ("AndroidOnly/IAPCanvas");
                        GameObject iapGO = Instantiate (prefab, Vector3.zero, Quaternion.identity) as GameObject;
                        iap = iapGO.GetComponentInChildren<IAPViewBehaviour> ();

                    }
                    iap.FadeIn ();
                    return;
                }
            }
            // An allowed click snaps the tray shut, stops the highlife2 loop, plays the confirm
            // sound and forwards the same event through this view's dispatcher.
            HideTray ();
            SoundLoopData sd = new SoundLoopData ("highlife2", SoundLoopDataCallback);
            GameScene.MAIN.contextDispatcher.Dispatch (SoundLoopEvent.KILL, sd);
            SoundEventData se = new SoundEventData ("genericpositive", SoundLoopDataCallback, singleChannel: "NomuteChannel");
            GameScene.MAIN.contextDispatcher.Dispatch (SoundEvent.PLAY, se);

            dispatcher.Dispatch (e);


        }

        void HideTray () {
            // Closes the tray at once instead of easing it: it clears the forced-open flag, stops
            // any highlight tweens on the icons and moves the slider straight to the collapsed x,
            // keeping y and z.
            AquariumSpaw.instance.ForcePuzzleTrayOpen = false;
            _trayShowing = false;
            foreach (GameMenuItem item in _items) {
                Go.killAllTweensWithTarget (item.transform);
            }
            _slider.transform.position = new Vector3 (_collapsedPositon.x,
                                                      _slider.transform.position.y,
                                                      _slider.transform.position.z);
        }

        void SoundLoopDataCallback () {
            // noop
        }

        void HighlightNextItem () {
            // Cycles through the icons: the index wraps to 0 once it reaches the count, so six
            // icons go 0 through 5 and then 0 again. Any running tween on the icon is stopped and
            // its scale is reset before a 1.7-second punch tween toward scale 1.
            if (_currentHighlightItem == _items.Count) {
                _currentHighlightItem = 0;
            }
            Go.killAllTweensWithTarget (_items [_currentHighlightItem].transform);
            _items [_currentHighlightItem].transform.localScale = new Vector3 (ItemSize, ItemSize, ItemSize);
            GoTweenConfig config = new GoTweenConfig ()
                                   .scale (new Vector3 (1f, 1f, 1f))
                                   .setEaseType (GoEaseType.Punch);
            GoTween scaleTween = new GoTween (_items [_currentHighlightItem].transform, 1.7f, config);
            Go.addTween (scaleTween);
            _currentHighlightItem += 1;
        }

        protected override void OnDestroy () {
            // Detaches the listeners added to the tray button, the home button and each icon, then
            // empties the list.
            base.OnDestroy ();
            var listener = _trayButton.GetComponent<InputDetectable>();
            listener.dispatcher.RemoveListener (InputEvent.DOWN, TriggerDown);
            listener = _homeButton.GetComponent<InputDetectable>();
            listener.dispatcher.RemoveListener (InputEvent.DOWN, TriggerStartScreen);

            foreach (var item in _items) {
                GameMenuItem mi = item.GetComponent<GameMenuItem> ();
                mi.Dispatcher.RemoveListener (InputEvent.CLICK, OnItemClick);
            }
            _items.Clear ();
        }
    }
}
