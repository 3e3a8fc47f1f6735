/*
 * Runs a four-second effect in which the objects named spiralA and spiralB orbit this object's
 * position on opposite sides with emission on. They spiral outward and back in. startFx looks them
 * up, enables emission and starts a real-time clock. Each Update advances the angle and radius,
 * and once the time is up endFx turns emission off and calls the callback from setCallback.
 */
using UnityEngine;
using System;

public class Spirals : MonoBehaviour {
	
	// BEGIN Event management
	
	Action callback;
	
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
		particleA = GameObject.Find("spiralA");
		psystemA = particleA.GetComponent<ParticleSystem>();
		
		particleB = GameObject.Find("spiralB");
		psystemB = particleB.GetComponent<ParticleSystem>();
		
		startTime = Time.realtimeSinceStartup;
		progress = 0.0f;
		duration =4.0f;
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
		// Elapsed fraction of the 4-second run; e.g. 1 s in gives 0.25.
		progress = (Time.realtimeSinceStartup - startTime)/duration;
		
		if( progress > 1 ){
			endFx();
		}
		
		float leastDist;
		if(progress<.5){
			leastDist = progress*2;
		}else{
			leastDist = (1-progress)*2;
		}
		
		leastDist = leastDist*leastDist;
		
		// The step grows with leastDist, so the orbit spins fastest halfway through, at 0.11
		// half-turns per frame.
		baseSpeed = .01f+.1f*leastDist;
		phaseCounter +=baseSpeed;
		
		// Wraps the phase so it stays in [0, 2), one turn after multiplying by π.
		if( phaseCounter > 2 ){
			phaseCounter -= 2;
		}
		float angle1 = (float)((float)phaseCounter*Math.PI);
		
		// Radius grows from 200 at the ends to 1200 at the midpoint; e.g. progress 0.25 gives
		// leastDist 0.25 and a radius of 450.
		float range1 = 200+1000*leastDist;
		
		particleA.transform.position = new Vector3(transform.position.x + range1*Mathf.Sin(angle1), transform.position.y + range1*Mathf.Cos(angle1),0 );
		// Placed opposite A through this object's position; z is forced to 0.
		particleB.transform.position = new Vector3(transform.position.x - range1*Mathf.Sin(angle1), transform.position.y - range1*Mathf.Cos(angle1),0 );
		
	}
}
