using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;

using UnityEngine;

namespace com.eltetro {
  public class GameNavView : EventView {
    GameNavItem _homeItem;
    AndroidBackButtonBehaviour _backButton;

    internal void init () {
      CreateNavItems ();
    }

    private void CreateNavItems () {
      float gameScale = GameBoardCamera.uiFg.orthographicSize * 2;
      float navSpace = 20;
      
      _homeItem = new GameNavItem ("aquaButton");
      tk2dSprite homeSprite = _homeItem.gameObject.GetComponent<tk2dSprite> ();
      homeSprite.scale *= 1.2f;
      Vector2 navItemBounds;
      Bounds bounds = homeSprite.GetBounds ();
      Vector3 vect3 = bounds.size;
      navItemBounds = new Vector2 (vect3.x, homeSprite.GetBounds ().size.y);
      
      _homeItem.transform.parent = transform;
      _homeItem.gameObject.layer = LayerMask.NameToLayer ("board.uiFg");
      _homeItem.dispatcher.AddListener (InputEvent.CLICK, OnItemClick);
      homeSprite.GetComponent<Renderer>().material.shader = Shader.Find ("tk2d/BlendVertexColor2");
      homeSprite.GetComponent<Renderer>().material.SetFloat ("_OverrideTKColor", 1f);
      _homeItem.transform.localPosition = new Vector3 (93, -93, -1);
      float aspectRatio = (float) Screen.width / Screen.height;
      if (Mathf.Abs (aspectRatio - 1.5f) < 0.1f) {
        homeSprite.scale = new Vector3 (1.7f, 1.7f, 1.0f);
        _homeItem.transform.position += new Vector3 (55, -55, 0);
      }else if (Mathf.Abs (aspectRatio - 4f / 3) < 0.1f) {
        _homeItem.transform.position += new Vector3 (10, -10, 0);
      }else if (Mathf.Abs (aspectRatio - 16f / 9) < 0.1f) {
        homeSprite.scale = new Vector3 (1.7f, 1.7f, 1.0f);
        _homeItem.transform.position += new Vector3 (55, -55, 0);
      }
      
      #if UNITY_ANDROID

      _backButton = _homeItem.gameObject.AddComponent<AndroidBackButtonBehaviour> ();
      _backButton.OnReturn = () => {
        _homeItem.dispatcher.Dispatch(InputEvent.CLICK, "aquaButton");
      };

      #endif

    }

    private void OnItemClick (IEvent evt) {
      dispatcher.Dispatch (evt);
    }

    protected override void OnDestroy () {
      base.OnDestroy ();
      _homeItem.dispatcher.RemoveListener (InputEvent.CLICK, OnItemClick);
    }
  }
}
