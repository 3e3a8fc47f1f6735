/*
 * Drives a scenery effect from board dispatcher events. Start caches the Water2D idle wave
 * settings and the particle emission rate, mutes emission and subscribes to the board event, while
 * OnEnable and OnDisable add and remove the click and release listeners. The board event arms
 * canReact, unless click-only mode is set. A click on the transform named ClickEventName then
 * either restores emission until Release mutes it, or runs Wave, which scales the waves by factor
 * for delay seconds and then restores the cached values.
 */
using UnityEngine;
using System.Collections;
using strange.examples.multiplecontexts.game;
using com.eltetro;
using strange.extensions.dispatcher.eventdispatcher.api;
/// <summary>
/// Scenery that reacts to clicks after the board event has fired, or on the matching click alone when
/// UseClickEventToCheckForActivation is set. It boosts Water2D idle waves
/// and turns on particle emission, either for a fixed time or until release.
/// </summary>
public class WaterReactToPayoff : MonoBehaviour {

	public float factor = 20;
	public float delay=2;
	public GameBoardEvent eventToListenTo = GameBoardEvent.PUZZLE_COMPLETE;
	/// <summary>
	/// Emission rate read in Start before it is zeroed; later clicks restore emission to this
	/// value.
	/// </summary>
	private float originalrate;
	private bool isOn;
	public string ClickEventName = "engineHit";
	private bool canReact;
	public bool UseClickEventToCheckForActivation;
	private Water2D water;
	private float wavespeed;
	private float idleFactor ;
	public bool needsRelease;
	void Start(){
		water=GetComponent<Water2D>();
		if(water!=null){
			// Baselines for Wave to restore; with factor 20 and an idle speed of 0.5, the speed
			// runs at 10 during the effect.
			wavespeed=water.idleWavesSpeed;
			idleFactor = water.idleFactor;
		}
		if(GetComponent<ParticleSystem>()){
			originalrate=GetComponent<ParticleSystem>().emissionRate;
			GetComponent<ParticleSystem>().emissionRate=0;
		}

		// OnDestroy removes this listener with the same event value, so eventToListenTo must stay
		// unchanged in between.
		GameScene.BOARD.contextDispatcher.AddListener(eventToListenTo , OnPuzzleComplete);
	}
	
	void OnDestroy(){
		GameScene.BOARD.contextDispatcher.RemoveListener(eventToListenTo , OnPuzzleComplete);
	}

	void OnPuzzleComplete(IEvent evt){
		if(!UseClickEventToCheckForActivation){
			// When UseClickEventToCheckForActivation is set, the click event alone decides activation.
			canReact=true;
		}
	}
	
	public void OnEnable()
	{
		GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, Click);
		GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.RELEASE, Release);
	}
	
	
	public void OnDisable()
	{
		GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, Click);
		GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.RELEASE, Release);
	}

	void Release (IEvent evt){
		if(needsRelease){
			if(GetComponent<ParticleSystem>()){
				GetComponent<ParticleSystem>().emissionRate=0;
			}
		}
	}

	private void Click(IEvent evt){
		// Clicks are ignored until the board event has armed this, unless click-only mode is set.
		if(!canReact && !UseClickEventToCheckForActivation)return;
		PayoffEventData payoffEvent = evt.data as PayoffEventData;
		Debug.Log(payoffEvent.transform.name);
		// isOn keeps a second click from starting another Wave while one is still running.
		if(payoffEvent.transform.name == ClickEventName && !isOn){
			if(needsRelease){
				if(GetComponent<ParticleSystem>()){
					GetComponent<ParticleSystem>().emissionRate=originalrate;
				}
			}else{
				StartCoroutine(Wave());
			}
		}
	}
	IEnumerator Wave(){
		isOn=true;
		if(water!=null){
			water.idleWavesSpeed = wavespeed*factor;
			water.idleFactor = idleFactor*factor;
		}
		if(GetComponent<ParticleSystem>()){
			GetComponent<ParticleSystem>().emissionRate=originalrate;
		}
		// With delay 2 the boosted state lasts two seconds before everything is reset.
		yield return new WaitForSeconds(delay);
		if(water!=null){
			water.idleWavesSpeed = wavespeed ;
			water.idleFactor = idleFactor;
		}
		if(GetComponent<ParticleSystem>()){
			GetComponent<ParticleSystem>().emissionRate=0;
		}
		isOn=false;
	}
}
