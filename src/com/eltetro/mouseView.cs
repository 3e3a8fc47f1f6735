/*
 * Plays the squawk animation when a board click's payoff data names the mouseHit transform. The
 * click listener is attached only while the component is enabled, and enabling also stops the
 * animation.
 */
using strange.extensions.mediation.impl;

using UnityEngine;

namespace com.eltetro {
  public class mouseView : EventView
  {
    public SmoothMoves.BoneAnimation anim;
    ParticleSystem particles;
    float lastTap;

    internal void init() {
      
    }

    public void OnEnable(){
      GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, Click);
      anim.Stop();
    }
    public void OnDisable(){
      GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, Click);
    }

    void Click(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt){
      PayoffEventData ped = evt.data as PayoffEventData;

      Debug.Log(ped.transform.name);
      if(ped.transform.name == "mouseHit"){
        anim.Play("big sqwuak");
      }
    }
  }
}
