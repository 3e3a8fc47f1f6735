/*
 * Drives a two-second effect in which the objects named sourceA and sourceB circle this object's
 * position on opposite sides while emitting particles. startFx looks them up, turns emission on
 * and starts the clock. Update then advances the angle and radius each frame until the time runs
 * out, and endFx stops emission and fires the callback given to setCallback. Update does nothing
 * until startFx has run.
 */
using UnityEngine;
using System;

public class DoubleTwirly : MonoBehaviour {

	// BEGIN Event management

	Action callback;

	/// <summary>
	/// Holds one callback; a later call replaces the earlier one.
	/// </summary>
	public void setCallback(Action onComplete){
		callback = onComplete;
	}
	// END Event management

	// Use this for initialization
	void Start () {
	}

	GameObject particleA;
	GameObject particleB;
	ParticleSystem psystemA;
	ParticleSystem psystemB;
	
	bool doAnimation;
	
	float duration;
	float progress;
	
	float startTime;


	public void startFx(){
		particleA = GameObject.Find("sourceA");
		psystemA = particleA.GetComponent<ParticleSystem>();
		
		particleB = GameObject.Find("sourceB");
		psystemB = particleB.GetComponent<ParticleSystem>();
		
		// Uses real time since startup, so the effect's length does not depend on Time.timeScale.
		startTime = Time.realtimeSinceStartup;
		progress = 0.0f;
		duration =2.0f;
		doAnimation = true;
		psystemA.enableEmission = true;
		psystemB.enableEmission = true;
		phaseCounter =0;
	}
	
	
	public void endFx(){
		doAnimation = false;
		psystemA.enableEmission = false;
		psystemB.enableEmission = false;
		
		if(callback !=null){
			callback();
		}
	}


	float phaseCounter;


	float baseSpeed;
	// Update is called once per frame
	void Update () {
		if( !doAnimation ){ 
			return;
		}
		progress = (Time.realtimeSinceStartup - startTime)/duration;
		
		if( progress > 1 ){
			endFx();
		}
		
		float leastDist;
		// leastDist rises linearly from 0 to 1 at the midpoint and falls back, then is squared;
		// e.g. progress 0.25 gives 0.5, squared to 0.25.
		if(progress<.5){
			leastDist = progress*2;
		}else{
			leastDist = (1-progress)*2;
		}
		
		leastDist = leastDist*leastDist;
		
		// Angle step per frame in half-turns, 0.01 at the ends and 0.11 at the midpoint; it is
		// counted per frame, so the spin speed depends on frame rate.
		baseSpeed = .01f+.1f*leastDist;
		phaseCounter +=baseSpeed;
		
		// Keeps phaseCounter in [0, 2), which is one full turn once multiplied by π.
		if( phaseCounter > 2 ){
			phaseCounter -= 2;
		}
		float angle1 = (float)((float)phaseCounter*Math.PI);
		
		// Radius is 1200 at the start and end and shrinks to 200 at the midpoint, so the pair
		// spirals in and back out.
		float range1 = 200+1000*(1-leastDist);
		
		particleA.transform.position = new Vector3(transform.position.x + range1*Mathf.Sin(angle1), transform.position.y + range1*Mathf.Cos(angle1),0 );
		// B mirrors A through this object's position, so the two stay opposite each other; z is
		// forced to 0.
		particleB.transform.position = new Vector3(transform.position.x - range1*Mathf.Sin(angle1), transform.position.y - range1*Mathf.Cos(angle1),0 );
		
	}
}
