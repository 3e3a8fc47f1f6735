/*
 * Gives the ParticleSystem on this object a random start delay of 0 to 10 seconds.
 */
using System;
using UnityEngine;

public class DelayparticleRandom : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<ParticleSystem>().startDelay =  UnityEngine.Random.RandomRange(0f, 10f);
	}
}
