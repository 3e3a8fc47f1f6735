/*
 * Stops emission on all child particle systems a set delay after the board dispatcher reports
 * completion of the piece whose id equals trigger. The listener is added on enable and removed on
 * disable, so only enabled instances react.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using com.eltetro;

public class DeactivateAfterpuzzlepiece : EventView {

    List<ParticleSystem> systems = new List<ParticleSystem>();
    public string trigger = string.Empty;
    public float delay = 1;

    public void OnEnable()
    {
        systems.Clear();
        // Child systems are collected again on each enable, so systems added later are picked up
        // the next time it is enabled.
        systems.AddRange(transform.GetComponentsInChildren<ParticleSystem>());
        GameScene.BOARD.contextDispatcher.AddListener(GameBoardEvent.PIECE_COMPLETE, Complete);
    }
    
    public void OnDisable()
    {
        GameScene.BOARD.contextDispatcher.RemoveListener(GameBoardEvent.PIECE_COMPLETE, Complete);
    }
    
	void Start () {
	
	}

    public void Complete(IEvent evt)
    {
        GameBoardEventData data = (GameBoardEventData)evt.data;
        Debug.Log(data.pieceId);
        if (data.pieceId == trigger)
        {
            StartCoroutine(PlayFX());
        }
    }

    IEnumerator PlayFX()
    {
        Debug.Log("IT WORKED");
        yield return new WaitForSeconds(delay);
        // Only emission is turned off; particles already alive finish on their own.
        EnableEmission(false);
    }

    private void EnableEmission(bool _v)
    {
        foreach (ParticleSystem system in systems)
        { 
            system.enableEmission = _v;
        }
    }
}
