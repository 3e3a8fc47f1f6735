/*
 * Wraps a plain GameObject as a clickable navigation sprite. The constructor names the object by
 * id, and Init gives it a tk2d sprite of that same name from the menu sprite collection, a box
 * collider and an input listener. A click is re-sent on the item's own dispatcher with the item's
 * name as data, so listeners can tell items apart.
 */
using KeyValueStorage;

using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;

using UnityEngine;

namespace com.eltetro {
  public class GameNavItem {
    const string RESOURCES_MENU_PATH = "menu/";

    GameObject _gameObject;
    IEventDispatcher _dispatcher;
    tk2dSpriteCollectionData navSpriteCollection;
    InputDetectable inputDetectable;
    tk2dSprite sprite;

    public GameNavItem (string id) {
        _gameObject = new GameObject (id);
        Init ();
    }

    private void Init () {
        string resourcesPath = RESOURCES_MENU_PATH;
        navSpriteCollection = Resources.Load (resourcesPath + "navSpriteCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        _dispatcher = new EventDispatcher ();
        sprite = _gameObject.AddComponent<tk2dSprite> ();
        // name reads the GameObject's name, which the constructor set to the id, so the id must
        // name a sprite in the collection.
        sprite.SetSprite (navSpriteCollection, name);
        sprite.Build ();
        _gameObject.AddComponent<BoxCollider> ();
        inputDetectable = _gameObject.AddComponent<InputDetectable> ();
        inputDetectable.dispatcher.AddListener (InputEvent.CLICK, OnClick);
    }

    public GameObject gameObject { get { return _gameObject; } }
    public IEventDispatcher dispatcher { get { return _dispatcher; } }
    public string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
    public Transform transform { get { return _gameObject.transform; } }

    private void OnClick (IEvent evt) {
        evt.data = name;
        dispatcher.Dispatch (evt);
    }
  }
}
