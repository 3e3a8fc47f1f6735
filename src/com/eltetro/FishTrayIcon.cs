/*
 * Lets the player drag an item out of the fish tray and drop it into the aquarium. Init builds the
 * icon's sprite, collider and input listeners. InputDown subscribes UpdateDrag to the menu
 * InputManager's per-frame update. UpdateDrag first slides the icon vertically, and once the
 * pointer passes a screen-height threshold, CreateItem spawns the item, which then follows the
 * pointer. InputRelease unsubscribes, moves the item into the aquarium's layer and camera space,
 * starts its behaviour and notifies FishTrayView. The sprite collection, bubble prefab and drag
 * flag are static, so they are shared by all icons.
 */
using Assets.scripts;
using Assets.scripts.game.view.fishtray;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.eltetro {
    public class FishTrayIcon : MonoBehaviour {
        /// <summary>
        /// Chosen once in Init by GetTypeByName; it decides how CreateItem spawns the item and how
        /// InputRelease places it.
        /// </summary>
        public enum ItemType
        {
            Fish,
            Mammal,
            Deep,
            Jelly,
            Food,
            Bubble,
            Diver
        }

        /// <summary>
        /// Sprite names that GetTypeByName maps to Food and Bubble; they are compared with Equals,
        /// so only an exact match counts.
        /// </summary>
        public const string FishFood = "fishfood";
        public const string Bubble = "bubble";

        /// <summary>
        /// Resources paths loaded lazily by the first Init that finds the matching static field
        /// null.
        /// </summary>
        private const string SpriteCollectionPath = "fishtray/FishTraySpriteCollection";
        private const string BubblePrefabPath = "fishtray/Bubble";

        // stored as static to share data between multiple icon instances, and dispose after
        // closing the fishtray
        private static tk2dSpriteCollectionData SpriteCollection;
        /// <summary>
        /// Destroying any one icon clears both statics in OnDestroy, so the next Init loads them
        /// again.
        /// </summary>
        private static GameObject BubblePrefab;

        public IEventDispatcher Dispatcher { get; private set; }

        /// <summary>
        /// Set by SetScale from the collider's world-space bounds, so it reflects the icon's scale
        /// at that moment.
        /// </summary>
        public float HalfWidth { get; private set; }

        public Vector3 InitialScale;
        /// <summary>
        /// Holds the icon's world position after Init, but InputDown overwrites it with the
        /// screen-space mouse position, which UpdateDrag compares against to tell a drag from a
        /// still press.
        /// </summary>
        public Vector3 InitialPosition;

        public ItemType Item {
            get {
                return _itemType;
            }
        }
        
        private InputDetectable _inputDetectable;
        private tk2dSprite _sprite;
        private Camera _aquariumCamera;
        private FingerCam _fingerCam;
        private Camera _menuCamera;
        private InputManager _menuInputManager;
        /// <summary>
        /// True from CreateItem until InputRelease; while true, UpdateDrag moves the spawned item
        /// instead of the icon.
        /// </summary>
        private bool _itemCreated;
        private GameObject _newItem;
        /// <summary>
        /// Assigned only for Fish, Mammal, Deep and Jelly icons; because an icon's type never
        /// changes after Init, it stays null for Food, Bubble and Diver, which the check in
        /// InputRelease relies on.
        /// </summary>
        private Fish _newItemFishScript;
        private FishTrayView _fishTrayView;
        private aquariumController _aquariumController;
        private ItemType _itemType;
        /// <summary>
        /// Reference value of 160 px for a 768 px high screen, rescaled in Init.
        /// </summary>
        private float _createItemThresholdY = 160f;
        private bool dragged = false;
        /// <summary>
        /// Shared by every icon: UpdateDrag sets it and InputRelease clears it, and InputDown
        /// ignores presses while it is set, so only one icon can drag at a time.
        /// </summary>
        static bool globalDragPhase = false;

        /// <summary>
        /// Looks up the scene's tray view and aquarium controller; FindObjectOfType returns null if
        /// neither is present.
        /// </summary>
        public void Start() {
            _fishTrayView = (FishTrayView) FindObjectOfType(typeof(FishTrayView));
            _aquariumController = (aquariumController) FindObjectOfType(typeof(aquariumController));
        }

        /// <summary>
        /// Must run before any input arrives, because the input listeners are attached here. The
        /// spriteName becomes gameObject.name, which later name-list checks and CreateAnimal calls
        /// read.
        /// </summary>
        public void Init(string spriteName) {
            Dispatcher = new EventDispatcher();
            gameObject.name = spriteName;
            _itemType = GetTypeByName(spriteName);
            // Scales the threshold with screen height; for example, a 1536 px screen gives
            // 1536/768*160 = 320 px.
            _createItemThresholdY = ((float) Screen.height/768)*_createItemThresholdY;

            if(SpriteCollection == null) {
                SpriteCollection = (tk2dSpriteCollectionData) Resources.Load(SpriteCollectionPath, typeof (tk2dSpriteCollectionData));
            }

            if(BubblePrefab == null) {
                BubblePrefab = (GameObject) Resources.Load(BubblePrefabPath);
            }

            // The sprite is built before the BoxCollider is added, so the collider takes its size
            // from the sprite's bounds, and its x size is then widened for some names.
            _sprite = gameObject.AddComponent<tk2dSprite>();
            _sprite.SetSprite(SpriteCollection, spriteName);
            _sprite.Build();

            gameObject.AddComponent<SetRenderQueue>();

            var boxCollider = gameObject.AddComponent<BoxCollider>();

            // Widens only the hit area: 1.5x for names containing "iver" and 2x for names
            // containing "food".
            if(spriteName.Contains("iver")) {
                boxCollider.size = new Vector3(boxCollider.size.x*1.50f, boxCollider.size.y, boxCollider.size.z);
            }
            else if(spriteName.Contains("food")) {
                boxCollider.size = new Vector3(boxCollider.size.x*2f, boxCollider.size.y, boxCollider.size.z);
            }

            // The CLICK and UP handlers are empty; the drag logic runs through DOWN and RELEASE.
            _inputDetectable = gameObject.AddComponent<InputDetectable>();
            _inputDetectable.dispatcher.AddListener(InputEvent.CLICK, InputClick);
            _inputDetectable.dispatcher.AddListener(InputEvent.DOWN, InputDown);
            _inputDetectable.dispatcher.AddListener(InputEvent.RELEASE, InputRelease);
            _inputDetectable.dispatcher.AddListener(InputEvent.UP, InputUp);
            _inputDetectable.InternalSetIsChildOfAnotherInputItem(true);

            // Overwritten on each InputDown, as noted on the field.
            InitialPosition = transform.position;
        }

        /// <summary>
        /// Besides detaching the four listeners added in Init, this clears the statics shared by
        /// every icon.
        /// </summary>
        public void OnDestroy() {
            SpriteCollection = null;
            BubblePrefab = null;
            _newItem = null;
            _sprite = null;
            _inputDetectable.dispatcher.RemoveListener(InputEvent.CLICK, InputClick);
            _inputDetectable.dispatcher.RemoveListener(InputEvent.DOWN, InputDown);
            _inputDetectable.dispatcher.RemoveListener(InputEvent.RELEASE, InputRelease);
            _inputDetectable.dispatcher.RemoveListener(InputEvent.UP, InputUp);
        }

        /// <summary>
        /// Checks run in this order: diver names, then the mammal, jelly and deep lists, then exact
        /// food and bubble names. A name found in several lists takes the first match, and an
        /// unmatched name falls back to Fish.
        /// </summary>
        private ItemType GetTypeByName(string spriteName)
        {
            if(spriteName == Fishes.Diver || spriteName == Fishes.DiverPiper) {
                return ItemType.Diver;
            }

            if (Fishes.MammalNames.Contains(spriteName))
            {
                return ItemType.Mammal;
            }

            if(Fishes.JellyNames.Contains(spriteName)) {
                return ItemType.Jelly;
            }

            if(Fishes.DeepNames.Contains(spriteName)) {
                return ItemType.Deep;
            }

            if(spriteName.Equals(FishFood)) {
                return ItemType.Food;
            }

            if(spriteName.Equals(Bubble)) {
                return ItemType.Bubble;
            }

            return ItemType.Fish;
        }

        /// <summary>
        /// Finds the cameras by GameObject name, and only when a cached reference is null;
        /// InputDown calls this before it uses them.
        /// </summary>
        private void UpdateReferences() {
            if(_aquariumCamera == null || _fingerCam == null) {
                var mainCamera = GameObject.Find("aquarium.camera");
                _aquariumCamera = mainCamera.GetComponent<Camera>();
                _fingerCam = mainCamera.GetComponent<FingerCam>();
            }

            if(_menuCamera == null || _menuInputManager == null) {
                var mainCamera = GameObject.Find("menu.mainCamera");
                _menuCamera = mainCamera.GetComponent<Camera>();
                _menuInputManager = mainCamera.GetComponentInChildren<InputManager>(); 
            }
        }

        /// <summary>
        /// InitialScale is the size restored by InputDown and tweened back to by InputRelease after
        /// the icon was hidden at scale zero.
        /// </summary>
        public void SetScale(Vector3 scale) {
            InitialScale = scale;
            transform.localScale = scale;
            HalfWidth = GetComponent<Collider>().bounds.extents.x;
        }
        
        private void InputUp() {
        }

        public void InputRelease() {
            // This code was moved here because OnDisable() wasn't correctly called by Unity
            globalDragPhase = false;
            // Snaps the icon back to local y 0 whether or not anything was dragged.
            transform.localPosition = new Vector3(
                transform.localPosition.x,
                0,
                transform.localPosition.z);

            if (_fingerCam != null)
            {
                _fingerCam.IgnoreInput = false;
            }

            if (_menuInputManager != null)
            {
                // Stops the per-frame UpdateDrag calls that InputDown subscribed.
                _menuInputManager.OnInputUpdate -= UpdateDrag;
            }

            // A created item is placed into the aquarium; otherwise the release is reported to the
            // tray as a tap.
            if(_itemCreated) {
                // Regrows the icon over 0.3 s from the zero scale that UpdateDrag gave it.
                transform.scaleTo(0.30f, InitialScale);
                _fingerCam.DragTrayItem = null;
                _itemCreated = false;

                string key = string.Format("Used tray item {0} ({1})", _itemType, name);
                Analytics.LogEvent(key);                

                // Food stays where it is and is only disabled; every other type is handed over to
                // the aquarium.
                if(_itemType != ItemType.Food) {
                    // Reverses CreateItem's switch to "Default", on the object and its direct
                    // children only, because GetChild does not reach grandchildren.
                    _newItem.gameObject.layer = LayerMask.NameToLayer("aquarium");

                    for(int i = 0; i < _newItem.transform.childCount; i++) {
                        _newItem.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer("aquarium");
                    }
                  
                    if(_itemType == ItemType.Bubble || _itemType == ItemType.Diver) {
                        if(_itemType == ItemType.Bubble) {
                            // Enlarges the bubble uniformly from its x scale; for example, a
                            // CreateItem random scale of 0.5 becomes 0.9.
                            var scale = _newItem.transform.localScale.x * 1.8f;
                            _newItem.transform.localScale = new Vector3(scale, scale, scale);
                            _newItem.GetComponent<Bubble>().SetAnimationLayer("aquarium");
                        }
                    }
                    else {
                        // newScale is the target of the elastic tween below. Deep items shrink to
                        // 0.5 and Jelly tweens from 2 down to 1. Smooth and mammal names start at
                        // twice RecoverScale and settle at RecoverScale.
                        var newScale = Vector3.one;

                        if(_itemType == ItemType.Deep) {
                            newScale = new Vector3(0.5f, 0.5f, 1f);
                        }

                        if(_itemType == ItemType.Jelly) {
                            _newItem.transform.localScale = Vector3.one * 2;
                        }

                        if(Fishes.SmoothFishNames.Contains(gameObject.name) || Fishes.MammalNames.Contains(gameObject.name) || Fishes.SmoothDeepNames.Contains(gameObject.name)) {
                            _newItem.transform.localScale = _newItemFishScript.RecoverScale*2;
                            newScale = _newItemFishScript.RecoverScale;
                        }

                        _newItemFishScript.DragMode = false;
                        _newItemFishScript.RescaleOnUpdate = false;
                        _newItemFishScript.AddReefOffset = -550;

                        var tweenConfig = new GoTweenConfig();
                        tweenConfig.easeType = GoEaseType.ElasticOut;
                        tweenConfig.scale(newScale);
                        // RescaleOnUpdate stays off during the 1.3 s tween and is turned back on
                        // only by the tween's completion callback.
                        var fishTween = new GoTween(_newItem.transform, 1.3f, tweenConfig, abstractTween => _newItemFishScript.RescaleOnUpdate = true);
                        Go.addTween(fishTween);

                        var sounddata = new SoundEventData("placefish");
                        GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, sounddata);
                    }

                    // Converts the position from the menu camera's world space to screen space,
                    // then into the aquarium camera's world space at the same depth offset,
                    // keeping the item's z.
                    var menuScreenPosition = _menuCamera.WorldToScreenPoint(_newItem.transform.position);
                    var aquariumWorldPosition = _aquariumCamera.ScreenToWorldPoint(new Vector3(menuScreenPosition.x, menuScreenPosition.y, _newItem.transform.position.z - _aquariumCamera.transform.position.z));
                    _newItem.transform.position = new Vector3(aquariumWorldPosition.x, aquariumWorldPosition.y, _newItem.transform.position.z);

                    if(_itemType == ItemType.Diver) {
                        _newItem.GetComponent<AquariumDragObject>().Initialize();
                    }

                    // Unity's bool conversion is false for a null or destroyed Fish, so Bubble,
                    // Diver and Food items skip this.
                    if(_newItemFishScript) {
                        _newItemFishScript.Mode = "wandering";
                        _newItemFishScript.ResetChoice();
                        _newItemFishScript.NewTarget(false, false, true);

                        // Spawn a boid-like school of herrings
                        if(gameObject.name == Fishes.Herring) {
                            SpawnHerringSchool(_newItem.transform.position);
                        }
                    }
                }
                else {
                    _newItem.GetComponent<FishFood>().Disable();
                }

                // Reached only on the created-item path; it tells the view that the drag ended
                // past the threshold.
                _fishTrayView.FishTrayIconTouchUpBeyondThreshold(this);
            }
            else {
                var dragBeyondTreshold = false;
                dragBeyondTreshold = true;

                // The view is told that the scrollable tray was tapped whenever it exists.
                if(_fishTrayView != null) {
                    if(dragged || dragBeyondTreshold) {
                        _fishTrayView.ScrollableTrayTaped();
                    }
                }
            }
        }

        /// <summary>
        /// Spawns six more herrings at the drop point, so seven in all with the dragged one, each
        /// picking its own new target.
        /// </summary>
        private void SpawnHerringSchool(Vector3 position) {
            for (int i = 0; i < 6; i++) {
                var newHerring = _aquariumController.CreateAnimal(Fishes.Herring);
                newHerring.transform.position = position;
                
                var fishScriptNewHerring = newHerring.GetComponent<Fish>();
                fishScriptNewHerring.GetRandomPosOnStart = false;
                fishScriptNewHerring.NewTarget(false, false, true);
            }
        }

        /// <summary>
        /// Refuses a press while another icon's drag is active. It stops any running scale tween so
        /// the icon is at full size again, blocks FingerCam input and starts the per-frame drag
        /// updates.
        /// </summary>
        private void InputDown() {
            if(globalDragPhase)  return;

            UpdateReferences();

            Go.killAllTweensWithTarget(transform);
            transform.localScale = InitialScale;

            _fingerCam.IgnoreInput = true;
            _menuInputManager.OnInputUpdate += UpdateDrag;
            dragged = false;
       
            // Screen-space position, used only by UpdateDrag's movement check.
            InitialPosition = Input.mousePosition;
        }

        private void InputClick() {

        }

        /// <summary>
        /// Runs once per menu input update from InputDown until InputRelease unsubscribes it.
        /// </summary>
        private void UpdateDrag() {
            globalDragPhase = true;

            // this is a workaround: when this object gets reset while being dragged, it triggers 'InputRelease'
            // and leaves right after here (before any tweenanimation will stop). Setting this DragPhase to false
            // sometimes will NOT be called, so here's the global fix.
            // Taps at the fishtray scrollarea are defined as NO DRAG at all.
            if(!InitialPosition.Equals(Input.mousePosition)) {
                dragged = true;
            }

            _fishTrayView.ResetTrayShowStart();

            if(!_itemCreated) {
                var mousePosition = Input.mousePosition;

                // Past the threshold, the icon is hidden by scaling it to zero and the item is
                // created at the pointer, once per drag because _itemCreated is then true.
                if(mousePosition.y > _createItemThresholdY) {
                    transform.localScale = Vector3.zero;
                    CreateItem();
                    _fishTrayView.FishTrayIconMovedBeyondThreshold(this);
                } else {
                    // Below the threshold the icon follows the pointer only vertically, in
                    // menu-camera world space, and is clamped so its local y never drops below 0.
                    var target = _menuCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, transform.position.z - _menuCamera.transform.position.z));
                    transform.position = new Vector3(transform.position.x, target.y, transform.position.z);

                    var localPos = transform.localPosition;

                    if(localPos.y < 0) {
                        transform.localPosition = new Vector3(
                            transform.localPosition.x,
                            0,
                            transform.localPosition.z);
                    }
                }
            }
            else {
                var target = _menuCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _newItem.transform.position.z - _menuCamera.transform.position.z));

                // Fish-like items steer toward the pointer through SetTarget, and Deep items do so
                // only for smooth deep names; the others are moved directly.
                if(_itemType == ItemType.Fish || _itemType == ItemType.Mammal || _itemType == ItemType.Jelly || Fishes.SmoothDeepNames.Contains(gameObject.name)) {
                    _newItemFishScript.SetTarget(new Vector3(target.x, target.y, _newItem.transform.position.z), false);
                }
                else {
                    _newItem.transform.position = new Vector3(target.x, target.y, _newItem.transform.position.z);
                }
            }
        }

        /// <summary>
        /// Spawns the item matching _itemType at the pointer, hands it to FingerCam as the dragged
        /// object and saves the aquarium state. It runs only from UpdateDrag, once per drag.
        /// </summary>
        private void CreateItem() {
            switch(_itemType) {
                case ItemType.Fish:
                    _newItem = _aquariumController.CreateAnimal(gameObject.name);

                    if(gameObject.name == Fishes.Barracuda || gameObject.name == Fishes.Lion) {
                        _newItem.transform.localScale = new Vector3(0.8f, 0.8f, 1);                        
                    }
                    else if (Fishes.SmoothFishNames.Contains(gameObject.name)) {
                        _newItem.transform.localScale = _newItem.GetComponent<Fish>().RecoverScale;                        
                    }
                    else {
                        _newItem.transform.localScale = new Vector3(1.9f, 1.9f, 1f);
                    }

                    break;
                case ItemType.Mammal:
                    _newItem = _aquariumController.CreateAnimal(gameObject.name);
                    _newItem.transform.localScale = _newItem.GetComponent<Fish>().RecoverScale;
                    break;
                case ItemType.Jelly:
                    _newItem = _aquariumController.CreateAnimal(gameObject.name);
                    _newItem.transform.localScale = Vector3.one;
                    break;
                case ItemType.Deep:
                    _newItem = _aquariumController.CreateAnimal(gameObject.name);
                    if(Fishes.SmoothDeepNames.Contains(gameObject.name)) {
                        _newItem.transform.localScale = _newItem.GetComponent<Fish>().RecoverScale;
                    }else{
                        _newItem.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                    }
                    break;
                case ItemType.Food:
                    // Food reuses the FishFood object already in the scene rather than creating
                    // one.
                    _newItem = ((FishFood) FindObjectOfType(typeof(FishFood))).gameObject;
                    _newItem.GetComponent<FishFood>().Enable();
                    break;
                case ItemType.Bubble:
                    var data = new SoundEventData("bubble_grow");
                    GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);

                    _newItem = Object.Instantiate(BubblePrefab);
                    // Each bubble gets a random uniform scale between 0.4 and 1.
                    var scale = Random.Range(0.4f, 1f);
                    _newItem.transform.localScale = new Vector3(scale, scale, scale);
                    break;

                case ItemType.Diver:
                    _newItem = _aquariumController.CreateAnimal(gameObject.name);
                    break;
            }

            // Uses the "Default" layer while dragging, on the item and its direct children;
            // InputRelease switches it to "aquarium".
            _newItem.gameObject.layer = LayerMask.NameToLayer("Default");

            for(int i = 0; i < _newItem.transform.childCount; i++) {
                _newItem.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer("Default");
            }

            var newTarget = _menuCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _newItem.transform.position.z - _menuCamera.transform.position.z));
            _newItem.transform.position = new Vector3(newTarget.x, newTarget.y, _newItem.transform.position.z);

            // Fish-like items are put into drag mode with automatic rescaling off, and their
            // target is set to their own position so they don't move off before UpdateDrag steers
            // them.
            if(_itemType==ItemType.Fish || _itemType==ItemType.Mammal || _itemType==ItemType.Deep || _itemType==ItemType.Jelly) {
                _newItemFishScript = _newItem.GetComponent<Fish>();
                _newItemFishScript.DragMode = true;
                _newItemFishScript.RescaleOnUpdate = false;
                _newItemFishScript.SetTarget(_newItem.transform.position, false);
            }

            // InputRelease clears this reference when the item is placed.
            _fingerCam.DragTrayItem = _newItem;
            _itemCreated = true;

            _aquariumController.ReplaceSavegameWithCurrentState();
        }
    }
}
