/*
 * A menu tile that builds its own tk2d sprite, box collider and input detector when Init is
 * called, then re-dispatches each click on its own Dispatcher with the item's name as the event
 * data. It also shows or hides a lock overlay from a purchase flag held in persistent storage. It
 * re-checks that flag whenever the purchases setting reports an ownership change. Init must run
 * once before anything else, because Dispatcher, the sprite and both subscriptions are created
 * there, and OnDestroy removes them.
 */
using UnityEngine;
using com.eltetro;
using tk2dRuntime.TileMap;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;

namespace Assets.scripts.game.view.menu
{
    public class GameMenuItem : MonoBehaviour
    {
        private const string ResourcesPath = "aquarium/UI/UISpriteCollection";

        /// <summary>
        /// Created in Init; listeners added here receive click events whose data is this item's
        /// name.
        /// </summary>
        public IEventDispatcher Dispatcher { get; private set; }

        private InputDetectable _inputDetectable;
        private tk2dSprite _sprite;
        /// <summary>
        /// Null while no lock overlay exists; UpdateLockedState relies on this to decide whether to
        /// add or destroy one.
        /// </summary>
        private SpriteRenderer lockSprite;
        /// <summary>
        /// Null or empty means the item is never locked.
        /// </summary>
        private string _productID;

        public void Init(string spriteName, string productID)
        {
            // The name is set first because InputClick sends it as the event data.
            gameObject.name = spriteName;
            _productID = productID;
            Dispatcher = new EventDispatcher();

            tk2dSpriteCollectionData collectionData = Resources.Load<tk2dSpriteCollectionData>(ResourcesPath);
            _sprite = gameObject.AddComponent<tk2dSprite>();
            _sprite.SetSprite(collectionData, spriteName);
            _sprite.Build();

            gameObject.AddComponent<BoxCollider>();

            _inputDetectable = gameObject.AddComponent<InputDetectable>();
            _inputDetectable.dispatcher.AddListener(InputEvent.CLICK, InputClick);

            // The subscription lets a purchase made at runtime update the lock, and the call after
            // it sets the initial state.
            AppSettings.GetSettingOfType<PurchasesSettings>().OwnershipChangedForProduct += OwnershipChangedForProduct;
            UpdateLockedState();
        }

        void OnDestroy()
        {
            AppSettings.GetSettingOfType<PurchasesSettings>().OwnershipChangedForProduct -= OwnershipChangedForProduct;

            _inputDetectable.dispatcher.RemoveListener(InputEvent.CLICK, InputClick);
            _sprite = null;
        }

        void OwnershipChangedForProduct(UnityEngine.Purchasing.Product product, PurchasesDelegate.Ownership ownership)
        {
            UpdateLockedState();
        }

        public void UpdateLockedState()
        {
            if(!string.IsNullOrEmpty(_productID))
            {
                //Check for our purchase that we need to unlock it
                KeyValueStorage.KeyValueStore store = KeyValueStorage.KeyValueStore.PersistendStoreNamed("Game");
                // Reads a boolean from the "Purchases" entry of the persistent "Game" store; it
                // defaults to false, which means locked.
                bool unlocked = store["Purchases"].GetField<bool>("puzzlepack", false);
                // A lock is only added when none exists and only destroyed when one does, so
                // repeated calls never stack overlays.
                if(unlocked && lockSprite != null)
                {
                    Destroy(lockSprite.gameObject);
                }
                else if(!unlocked && lockSprite == null)
                {
                    AddLock();
                }
            }
            else if(lockSprite != null)
            {
                Destroy(lockSprite.gameObject);
            }
        }

        void AddLock()
        {
            GameObject lockGO = new GameObject();
            lockGO.transform.parent = transform;
            lockGO.transform.localScale = new Vector3(225,225,1);
            // Scale and position are in the item's local space, with z set one unit toward
            // negative z.
            lockGO.transform.localPosition = new Vector3(225,-125,-1);

            lockSprite = lockGO.AddComponent<SpriteRenderer>();
            lockSprite.sprite = Resources.Load<Sprite>("AndroidOnly/lock");
        }

        void InputClick(IEvent e)
        {
            // The incoming input event object is reused, with its data replaced by the sprite name
            // that Init assigned.
            e.data = name;
            Dispatcher.Dispatch(e);
        }
    }
}
