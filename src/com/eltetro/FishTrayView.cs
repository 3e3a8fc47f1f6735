/*
 * Builds and runs a slide-out tray of fish icons, anchored to the bottom of the menu camera. Start
 * creates the toggle button, the slider holding the tray, and one scrollable tray per group of
 * ocean zones, in that order. The FingerCam's zone changes pick which tray is current. Each frame,
 * Update eases the slider toward its open or collapsed x and closes the tray after a timeout. Tray
 * and icon callbacks feed a shared tap counter, the drag state and the interaction time, which
 * decide when a helping-hand hint appears and when the tray hides itself. In the editor, a trash
 * button can also reset the ocean and rebuild the icons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.scripts.game;
using Assets.scripts.game.elements;
using Assets.scripts.game.service;
using Assets.scripts.game.view;
using Assets.scripts.game.view.fishtray;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using Assets.scripts;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.impl;

namespace com.eltetro {


    public class FishTrayView : EventView {

        /// <summary>
        /// World-unit edge of the tray button; the clear button uses half of it, and highlight
        /// sprites use it grown by TrayEase (200 * 1.2 = 240).
        /// </summary>
        private const float BasicBaseSize = 200f;
        /// <summary>
        /// Does double duty: the fraction of the remaining distance the slider covers each frame,
        /// and the growth factor for highlight sprite sizes.
        /// </summary>
        private const float TrayEase = 0.2f;
        /// <summary>
        /// Seconds of real time, counted from _trayShowStart, after which Update force-closes an
        /// open tray.
        /// </summary>
        private const float TrayTimeout = 4f;
        private const string MaterialPath = @"materials/transparentparticle";
        private const string ClearOceanAlertPrefap = "aquarium/UI/ClearOceanAlertPrefap";
        private const string ButtonTexture = "aquarium/UI/FishButton";
        private const string ButtonHighlightTexture = "aquarium/UI/BottomTrayCircleHighlight";
        private const string TrayMiddleTexture = "aquarium/UI/BottomTrayMiddle";
        private const string ClearButtonTexture = "aquarium/UI/TrashButton";

        private readonly List<FishTrayIcon> _items = new List<FishTrayIcon>();
        private GameObject _trayButton;
        private GameObject _slider;
        private GameObject _trayReef;
        private GameObject _trayOcean;
        private GameObject _trayDeep;
        /// <summary>
        /// Slider x when the tray is hidden; the open target is this x plus _screenWidth.
        /// </summary>
        private Vector3 _collapsedPositon;

        /// <summary>
        /// Whether the tray should be open; Update turns it into slider motion. Setting it to false
        /// directly slides the tray shut but leaves the current tray scrolling until CloseTray
        /// runs.
        /// </summary>
        public bool TrayShowing = false;
        private float _trayShowStart;
        /// <summary>
        /// Beach and Reef map to the same tray instance, so several keys can share one value.
        /// </summary>
        private readonly Dictionary<FactsZone, ScrollableTray> _zoneToTray = new Dictionary<FactsZone, ScrollableTray>();
        private float _screenWidth;
        private float _screenHeight;
        private aquariumController _aquariumController;
        private FingerCam _fingerCam;
        private ScrollableTray _currentTray;

        public GameObject HelpingHandPrefab;
        private GameObject _helpingHand;

        private bool _openFirstTime = true;
        /// <summary>
        /// Static, so the count is shared by every instance of this view. Every fourth counted tap
        /// shows the helping hand.
        /// </summary>
        private static int tapCount;

        /// <summary>
        /// Starts at float.MinValue, so before any tray touch-down the two-second check in
        /// HideTryIfNeeded always passes.
        /// </summary>
        private float _lastInteractionTime = float.MinValue;

        private float _scrollableTrayMoveDelta;
        /// <summary>
        /// Set by the first tap handled in a frame and cleared at the top of Update, so several tap
        /// callbacks in one frame count once.
        /// </summary>
        private bool _touchUpInCurrentFrame;
        /// <summary>
        /// True while the slider is more than 0.1 units from its collapsed x, i.e. whenever any
        /// part of the tray is on screen, including while it closes.
        /// </summary>
        private bool _trayVisible;
        private bool fishTrayIconIsBeeingDragged;

        public bool TrayVisible {
            get { return _trayVisible; }
        }

        internal void Init() {
        }

        /// <summary>
        /// Screen size comes from the orthographic camera: with size 768 and aspect 4/3, height is
        /// 1536 and width 2048. The creation order matters. The slider is placed relative to the
        /// button, the trays are parented to the slider, and scaling reads the button's renderer.
        /// The zone handler is attached last, so _currentTray is already set when it first fires.
        /// </summary>
        protected override void Start() {
            base.Start();

            _aquariumController = FindObjectOfType(typeof(aquariumController)) as aquariumController;

            _fingerCam = FindObjectOfType(typeof(FingerCam)) as FingerCam;

            _screenHeight = GameMenuCamera.main.orthographicSize * 2.0f;
            _screenWidth = _screenHeight * GameMenuCamera.main.aspect;

            CreateButton();
            CreateTray();
            CreateMenuItems();
            if (Application.isEditor) {
                CreateClearButton();
            }

            _fingerCam.OnZoneChanged += FingerCamOnOnZoneChanged;
        }

        /// <summary>
        /// Switches the active tray when the camera enters another zone. Leaving to None keeps the
        /// current tray. A zone with no entry in _zoneToTray would throw on lookup. tapCount is
        /// saved and restored because CloseTray resets it, and a zone switch should not restart the
        /// hint count. Icons of the old tray are disabled and sent RELEASE, so a drag in progress
        /// ends. Only the new tray's icons take input.
        /// </summary>
        private void FingerCamOnOnZoneChanged() {
            int tmp = tapCount;
            if (_fingerCam.CurrentZone == FactsZone.None) {
                return;
            }
            ScrollableTray newTray = _zoneToTray[_fingerCam.CurrentZone];
            if (_currentTray == newTray) {
                return;
            }

            // An open tray hands scrolling to the new tray and restarts the timeout. Otherwise
            // CloseTray stops the old tray's scrolling without playing a sound, since TrayShowing
            // is already false.
            if (TrayShowing) {
                _currentTray.StopScrolling();
                newTray.StartScrolling();
                ResetTrayShowStart();
            }
            else
            {
                CloseTray();
            }

            //releasing previous tray icons
            _currentTray.TrayIcons.ForEach(fish =>
                {
                    fish.GetComponent<InputDetectable>().enabled = false;
                    fish.GetComponent<InputDetectable>().dispatcher.Dispatch(InputEvent.RELEASE, fish.GetComponent<InputDetectable>());
                });
            newTray.TrayIcons.ForEach(fish =>
            {
                fish.GetComponent<InputDetectable>().enabled = true;
            });
            _currentTray = newTray;
            tapCount = tmp;
        }

        /// <summary>
        /// Only built in the editor. Placed 70 units left of and 120 units above the bottom-right
        /// anchor, because its size is 100.
        /// </summary>
        private void CreateClearButton() {
            float size = BasicBaseSize / 2f;
            GameObject clearButton = MeshTools.MakeSprite("button.clear", ClearButtonTexture, MaterialPath, size);
            clearButton.AddComponent<SphereCollider>();

            GameObject bottomRightAnchor = GameMenuCamera.main.transform.Find("anchorBR").gameObject;
            clearButton.transform.parent = bottomRightAnchor.transform;
            clearButton.transform.position = new Vector3(bottomRightAnchor.transform.position.x - size * 0.7f,
                                                         bottomRightAnchor.transform.position.y + size * 1.2f, 0);
            InputDetectable inputDetectable = clearButton.AddComponent<InputDetectable>();
            inputDetectable.dispatcher.AddListener(InputEvent.DOWN, ClearButtonOnDown);
        }

        /// <summary>
        /// Disables the dispatching component carried in the event data, so further presses are
        /// ignored while the alert is up. The alert's completion action turns it back on.
        /// </summary>
        private void ClearButtonOnDown(IEvent e) {
            
            MonoBehaviour component = (MonoBehaviour)e.data;
            component.enabled = false;
            PresentClearOceanAlert(e);
        }

        /// <summary>
        /// Loads the alert prefab, centres it on the middle anchor and wires its confirm action to
        /// ClearOcean. The completion closure captures the same event, so it re-enables the
        /// component disabled in ClearButtonOnDown.
        /// </summary>
        private void PresentClearOceanAlert(IEvent e)
        {
            UnityEngine.Object proto = Resources.Load(ClearOceanAlertPrefap);
            GameObject alert = Instantiate(proto) as GameObject;
            alert.name = "ClearOcean.alert";
            GameObject centerMainAnchor = GameMenuCamera.main.transform.Find("anchorMC").gameObject;
            alert.transform.parent = centerMainAnchor.transform;
            alert.transform.position = centerMainAnchor.transform.position;
            alert.GetComponent<tk2dSprite>().scale = new Vector3(20, 20, 1);
            alert.GetComponent<OceanClearAlertView>().ConfirmAction = this.ClearOcean;
            alert.GetComponent<OceanClearAlertView>().CompletitionAction = () =>
                {
                    MonoBehaviour component = (MonoBehaviour)e.data;
                    component.enabled = true;
                };
            alert.GetComponent<PopupDialogAnimations>().enabled = true;
        }

        /// <summary>
        /// Removes all schools and special scenery, then resets each spawn flag that gates tray
        /// items. The rebuild therefore drops the gated icons outside the editor, and Save runs
        /// after the flags change.
        /// </summary>
        private void ClearOcean()
        {
            _aquariumController.SchoolManager.ClearAllSchools();
            _aquariumController.HideSub();
            _aquariumController.HideBoat();
            _aquariumController.HideReef();
            _aquariumController.ClearSpecialEntities();
            AquariumSpaw.instance.ResetShouldSpawn("boat");
            AquariumSpaw.instance.ResetShouldSpawn("submarine");
            AquariumSpaw.instance.ResetShouldSpawn("herring");
            AquariumSpaw.instance.ResetShouldSpawn("orca");
            AquariumSpaw.instance.ResetShouldSpawn("reef");
            RebuildMenuItems();
            AquariumSpaw.instance.Save();
        }

        /// <summary>
        /// The button sits 140 units right of and 200 units above the bottom-left anchor. Its left
        /// mask and sprites are parented to it, so they move with it.
        /// </summary>
        private void CreateButton() {
            GameObject anchor = GameMenuCamera.main.transform.Find("anchorBL").gameObject;

            float size = BasicBaseSize;
            _trayButton = MeshTools.MakeSprite("tray.button", ButtonTexture, MaterialPath, size);
            _trayButton.transform.parent = transform;
            _trayButton.transform.position = new Vector3(anchor.transform.position.x + size*.7f, anchor.transform.position.y + size*1, 0);

            _trayButton.AddComponent<SphereCollider>();

            InputDetectable inputDetectable = _trayButton.AddComponent<InputDetectable>();
            inputDetectable.dispatcher.AddListener(InputEvent.DOWN, TriggerDown);

            Transform leftMask = transform.FindChild("mask.left");
            leftMask.parent = _trayButton.transform;
            leftMask.localPosition = new Vector3(0, 0, -10);

            // Highlight and left cap sprites are 20% larger than the button: 200 + 200 * 0.2 =
            // 240.
            size += (size * TrayEase);
            GameObject highlight = MeshTools.MakeSprite("button.highlight", ButtonHighlightTexture, MaterialPath, size);
            highlight.transform.parent = _trayButton.transform;
            highlight.transform.localPosition = new Vector3(10, 0, 0);

            GameObject left = MeshTools.MakeSprite("button.left", TrayMiddleTexture, MaterialPath, size);
            left.transform.parent = _trayButton.transform;
            left.transform.localPosition = new Vector3(-110, 0, 0f);
        }

        /// <summary>
        /// Plays a click, then toggles the tray.
        /// </summary>
        private void TriggerDown(IEvent e) {
            SoundEventData sound = new SoundEventData("click");
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, sound);
            if (TrayShowing) {
                CloseTray();
            } else {
                OpenTray();
            }
        }


        /// <summary>
        /// Records the open time for the timeout, starts the current tray scrolling and resets the
        /// hint tap count.
        /// </summary>
        private void OpenTray()
        {
            TrayShowing = true;
            _trayShowStart = Time.realtimeSinceStartup;
            _currentTray.StartScrolling();
            SoundEventData sound = new SoundEventData("trayopen", () =>
            {
                PlayerPrefs.HasKey("FirstFishTrayVisit");
            });
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, sound);
            ResetInteractionHintIndicatorCounter();
        }

        private void ResetInteractionHintIndicatorCounter()
        {
            tapCount = 0;
        }

        /// <summary>
        /// Waits 0.3 s before instantiating the hand prefab. Its x is interpolated between leftmost
        /// and rightmost using the touch x, normalised to the 150..900 range. For example, a touch
        /// at x = 525 gives 0.5, which places the hand at -6950.
        /// </summary>
        private IEnumerator ShowHelpingHand()
        {
            Vector2 touchLocation = ScrollableTray.GetCurrentTouchPosition();
            float x_normalized = (touchLocation.x - 150) / (900 - 150);
            float x_normalized_centered = x_normalized - 0.5f;
            float leftmost = -7700;
            float rightmost = -6200;
            float width = rightmost - leftmost;
            yield return new WaitForSeconds(0.3f);
            _helpingHand = Instantiate(HelpingHandPrefab) as GameObject;
            _helpingHand.layer = LayerMask.NameToLayer("Default");
            _helpingHand.transform.position = new Vector3(leftmost + x_normalized * width, 100, -12);
        }

        /// <summary>
        /// Safe to call repeatedly; it only destroys an existing hand.
        /// </summary>
        private void DestroyHelpingHand() {
            if (_helpingHand != null) {
                Destroy(_helpingHand);
            }
        }

        /// <summary>
        /// The close sound plays only if the tray was open. The rest always runs, so this also
        /// serves to stop scrolling and clear the hint state on an already-closed tray.
        /// </summary>
        private void CloseTray() {
            if (TrayShowing) {
                SoundEventData sound = new SoundEventData("trayclose");
                sound.Play();
            }
            TrayShowing = false;
            DestroyHelpingHand();
            _currentTray.StopScrolling();
            ResetInteractionHintIndicatorCounter();
        }

        /// <summary>
        /// The slider starts 450 units left of the button, and that spot is stored as the collapsed
        /// position. The middle sprite is stretched ten times horizontally and shifted far left, so
        /// it spans the open tray width.
        /// </summary>
        private void CreateTray() {
            float size = BasicBaseSize;
            _slider = new GameObject("slider");
            _slider.transform.parent = transform;
            _slider.transform.position = _trayButton.transform.position - new Vector3(450, 0, 0);
            _collapsedPositon = _slider.transform.position;

            Transform leftMask = transform.FindChild("mask.right");
            leftMask.parent = _slider.transform;
            leftMask.localPosition = new Vector3(110, 0, -10);

            size += (size*TrayEase);
            GameObject highlight = MeshTools.MakeSprite("slider.right", ButtonHighlightTexture, MaterialPath, size);
            highlight.transform.parent = _slider.transform;
            highlight.transform.localPosition = new Vector3(0, 0, 1);

            GameObject left = MeshTools.MakeSprite("slider.middle", TrayMiddleTexture, MaterialPath, size);
            left.transform.parent = _slider.transform;
            left.transform.localScale = new Vector3(10, 1, 1) ;
            left.transform.localPosition = new Vector3(-1199, 0, 1);


            TrayShowing = false;

        }

        /// <summary>
        /// Tap callback for every ScrollableTray. Taps 4, 8, 12 and so on replace any visible hand
        /// with a new one. The count resets whenever the tray opens or closes.
        /// </summary>
        public void ScrollableTrayTaped()
        {
            if (_touchUpInCurrentFrame)
            {
                return;
            }
            _touchUpInCurrentFrame = true;
            ++tapCount;
            if (tapCount%4 == 0)
            {
                _openFirstTime = false;
                DestroyHelpingHand();
                StartCoroutine(ShowHelpingHand());
            }
        }

        /// <summary>
        /// Remembers which zone the current tray served, falling back to Beach. It then destroys
        /// the three tray objects and recreates them with the current spawn flags. Because Beach
        /// and Reef share a tray, either key restores the same tray. The lookup afterwards replaces
        /// the reef tray that CreateMenuItems selects.
        /// </summary>
        public void RebuildMenuItems() {
            CloseTray();
            FactsZone currentZone = FactsZone.Beach;
            foreach (var tray in _zoneToTray) {
                if (tray.Value == _currentTray) {
                    currentZone = tray.Key;
                    break;
                }
            }
            _currentTray = null;
            _zoneToTray.Clear();
            _items.Clear();
            Destroy(_trayReef);
            Destroy(_trayOcean);
            Destroy(_trayDeep);
            CreateMenuItems();
            _currentTray = _zoneToTray[currentZone];
        }

        /// <summary>
        /// Builds the three trays at the same local slider position, so they overlap and only the
        /// current one scrolls into use. Items inside an if are added only when the named spawn
        /// flag is set or in the editor. The "herring" flag gates items in both the ocean and the
        /// deep trays.
        /// </summary>
        private void CreateMenuItems()
        {

            _trayReef = new GameObject("tray.reef");
            _trayReef.transform.parent = _slider.transform;
            _trayReef.transform.localPosition = new Vector3(-(_screenWidth) + 650, 0, 0);
            ScrollableTray trayReefScrollableTray = _trayReef.AddComponent<ScrollableTray>();
            trayReefScrollableTray.onTap = ScrollableTrayTaped;
            AddItem(Fishes.Diver, _trayReef);
            AddItem(Fishes.DiverPiper, _trayReef);

            AddItem("fishfood", _trayReef);

            AddItem(Fishes.Angel3, _trayReef);
            AddItem(Fishes.Angel4, _trayReef);
            AddItem(Fishes.Butterfly1, _trayReef);
            AddItem(Fishes.Butterfly3, _trayReef);
            AddItem(Fishes.Butterfly4, _trayReef);
            AddItem(Fishes.Butterfly5, _trayReef);


            if (AquariumSpaw.instance.GetShouldSpawn("reef") || Application.isEditor) {
                AddItem(Fishes.Lion, _trayReef);
                AddItem(Fishes.Clown, _trayReef);
                AddItem(Fishes.Parrotfish, _trayReef);
                AddItem(Fishes.Puffer, _trayReef);
                AddItem(Fishes.Seahorse, _trayReef);
                AddItem(Fishes.Soldier, _trayReef);
                AddItem(Fishes.Turtle, _trayReef);
            }

            _zoneToTray[FactsZone.Beach] = trayReefScrollableTray;
            _zoneToTray[FactsZone.Reef] = trayReefScrollableTray;


            _trayOcean = new GameObject("tray.ocean");
            _trayOcean.transform.parent = _slider.transform;
            _trayOcean.transform.localPosition = new Vector3(-(_screenWidth)+650, 0, 0);
            ScrollableTray trayOceanScrollableTray = _trayOcean.AddComponent<ScrollableTray>();
            trayOceanScrollableTray.onTap = ScrollableTrayTaped;
            AddItem("fishfood", _trayOcean);
            AddItem(Fishes.Herring, _trayOcean);

            if (AquariumSpaw.instance.GetShouldSpawn("orca") || Application.isEditor) {
                AddItem(Fishes.Dolphin, _trayOcean);
                AddItem(Fishes.Orca, _trayOcean);
                AddItem(Fishes.Seal, _trayOcean);
            }

            if (AquariumSpaw.instance.GetShouldSpawn("herring") || Application.isEditor) {
                AddItem(Fishes.Barracuda, _trayOcean);
                AddItem(Fishes.Shark, _trayOcean);
                AddItem(Fishes.Ray, _trayOcean);
            }

            _zoneToTray[FactsZone.Ocean] = trayOceanScrollableTray;

            _trayDeep = new GameObject("tray.deep");
            _trayDeep.transform.parent = _slider.transform;
            _trayDeep.transform.localPosition = new Vector3(-(_screenWidth) + 650, 0, 0);
            ScrollableTray trayDeepScrollableTray = _trayDeep.AddComponent<ScrollableTray>();
            trayDeepScrollableTray.onTap = ScrollableTrayTaped;
            AddItem("fishfood", _trayDeep);
            AddItem(Fishes.Jelly, _trayDeep);
            AddItem(Fishes.PinkJelly, _trayDeep);
            AddItem(Fishes.PurpleJelly, _trayDeep);
            AddItem(Fishes.BlueJelly, _trayDeep);
            AddItem(Fishes.Dumbo, _trayDeep);
            AddItem(Fishes.Dragon, _trayDeep);
            AddItem(Fishes.Firefly, _trayDeep);
            AddItem(Fishes.GreenSquid, _trayDeep);
            AddItem(Fishes.Gross, _trayDeep);
            AddItem(Fishes.LanternJelly, _trayDeep);
            AddItem(Fishes.PinkJellyDeep, _trayDeep);
            AddItem(Fishes.RedSquid, _trayDeep);
            AddItem(Fishes.Ring, _trayDeep);
            AddItem(Fishes.Star, _trayDeep);
            if (AquariumSpaw.instance.GetShouldSpawn("herring") || Application.isEditor) {
                AddItem(Fishes.Angler, _trayDeep);
                AddItem(Fishes.Viper, _trayDeep);
                AddItem(Fishes.Lantern, _trayDeep);
            }
            _zoneToTray[FactsZone.Deep] = trayDeepScrollableTray;

            _currentTray = trayReefScrollableTray;

            ScaleMenuItems();


        }

        /// <summary>
        /// Each icon is parented to its tray and also recorded in _items, which ScaleMenuItems
        /// walks across all trays.
        /// </summary>
        private void AddItem(string spriteName, GameObject parent) {
            GameObject go = new GameObject();
            go.transform.parent = parent.transform;
            FishTrayIcon icon = go.AddComponent<FishTrayIcon>();
            icon.Init(spriteName);            
            _items.Add(icon);

        }


        /// <summary>
        /// Most icons are scaled so their sprite height is 70% of 15% of the camera's world height.
        /// For example, with a world height 1536 and a 100-unit sprite, the scale is 230.4 / 100 *
        /// 0.7 ≈ 1.61. Names in the ignore list keep their current local scale. Viper, Lantern and
        /// Herring are fixed at 0.5.
        /// </summary>
        private void ScaleMenuItems() {
            float xAvailable = (GameMenuCamera.cameraOrthoWorldSize.x - _trayButton.GetComponent<Renderer>().bounds.size.x) / 5;
            float yAvailable = (GameMenuCamera.cameraOrthoWorldSize.y - _trayButton.GetComponent<Renderer>().bounds.size.y) / 5;
            float maxItemSizeWidth = GameMenuCamera.cameraOrthoWorldSize.x * 0.15f;
            float maxItemSizeHeight = GameMenuCamera.cameraOrthoWorldSize.y * 0.15f;
            string[] ignoreUniformScall = new string[] { "seal", "fish_dolphin", "fish_barracuda", "fishfood" };

            foreach (var fish in _items)
            {
                if (ignoreUniformScall.Contains(fish.gameObject.name))
                {
                    fish.SetScale(fish.transform.localScale);
                    continue;
                }
                tk2dSprite sprite = fish.gameObject.GetComponent<tk2dSprite>();
                float scale = maxItemSizeHeight / sprite.GetBounds().size.y * 0.7f;
                if (fish.gameObject.name == Fishes.Viper || fish.gameObject.name == Fishes.Lantern || fish.gameObject.name == Fishes.Herring)
                {
                    scale = 0.5f;
                }
                Vector3 scaleVector = new Vector3(scale, scale, 1);
                fish.SetScale(scaleVector);
            }
        }

        // Update is called once per frame
        private void Update() {
            // Resets the once-per-frame tap guard before any callbacks can run in this frame.
            _touchUpInCurrentFrame = false;

            float targetX;
            if (TrayShowing)
                targetX = _collapsedPositon.x + _screenWidth;
            else
                targetX = _collapsedPositon.x;

            Vector3 pos = _slider.transform.position;

            // Visibility uses the slider position before this frame's move.
            if (Mathf.Abs(pos.x - _collapsedPositon.x) < 0.1f) {
                _trayVisible = false;
            
            } else {
                _trayVisible = true;
            }

            // Each frame closes 20% of the gap. With collapsed x at 0 and width 10, an opening
            // slider goes 2, 3.6, 4.88 and so on, approaching 10 without reaching it.
            _slider.transform.position = new Vector3(
            _slider.transform.position.x + ((targetX - _slider.transform.position.x) * TrayEase),
            _slider.transform.position.y,
            _slider.transform.position.z);



            // Uses real time, so the timeout still runs when the game's time scale is changed.
            if (TrayShowing && Time.realtimeSinceStartup - _trayShowStart > TrayTimeout) {
                Debug.Log("FORCE CLOSE!");
                CloseTray();
            }
        }

        /// <summary>
        /// Restarts the auto-close timeout.
        /// </summary>
        public void ResetTrayShowStart() {
            _trayShowStart = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Called when an icon is dragged far enough to leave the tray. Food hides the tray at
        /// once. Other items schedule a check two seconds later, which hides the tray only if the
        /// drag is still going.
        /// </summary>
        public void FishTrayIconMovedBeyondThreshold(FishTrayIcon sender)
        {
            DestroyHelpingHand();
            fishTrayIconIsBeeingDragged = true;
            if (sender.Item == FishTrayIcon.ItemType.Food)
            {
                TrayShowing = false;
                SoundEventData sound = new SoundEventData("trayclose");
                sound.Play();
            }
            else
            {
                Invoke("HideTryIfNeeded", 2);
            }
        }

        /// <summary>
        /// Ends the drag. If the tray was hidden during the drag, CloseTray now stops its scrolling
        /// and clears the hint state.
        /// </summary>
        public void FishTrayIconTouchUpBeyondThreshold(FishTrayIcon sender)
        {
            fishTrayIconIsBeeingDragged = false;
            if (!TrayShowing)
            {
                CloseTray();
            }
        }

        /// <summary>
        /// Closes only while a drag is still active and no tray touch-down happened in the last two
        /// seconds.
        /// </summary>
        private void HideTryIfNeeded()
        {
            if (!fishTrayIconIsBeeingDragged)
                return;
            if ((Time.timeSinceLevelLoad - _lastInteractionTime) >= 2)
            {
                TrayShowing = false;
                SoundEventData sound = new SoundEventData("trayclose");
                sound.Play();
            }
        }

        /// <summary>
        /// Records the touch time that HideTryIfNeeded compares against.
        /// </summary>
        public void ScrollableTrayTouchDown(ScrollableTray sender)
        {
            _scrollableTrayMoveDelta = 0;
            _lastInteractionTime = Time.timeSinceLevelLoad;
        }

        public void ScrollableTrayTouchUp(ScrollableTray sender)
        {
            _scrollableTrayMoveDelta = 0;
        }

        /// <summary>
        /// Detaches the zone handler, so the FingerCam no longer calls into a destroyed view.
        /// </summary>
        protected override void OnDestroy() {
            base.OnDestroy();
            if (_fingerCam != null) {
                _fingerCam.OnZoneChanged -= FingerCamOnOnZoneChanged;
            }
        }
    }
}
