/*
 * Fades in the tint alpha of child mesh materials, starts child particle systems, and fades the
 * tint back out after timeToPlay seconds. When the first particle system's start lifetime has
 * passed, or timeToPlay if there are none, the stored completion handler runs. Children are
 * gathered in Start, so StartMe must be called after Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class testParticleActivate : MonoBehaviour
{
		
	public float timeToPlay = 0.5f;
	private List<MeshRenderer> renderChildren = new List<MeshRenderer>();
	private List<ParticleSystem> particleChildren = new List<ParticleSystem>();

	private Action _onComplete;

	void Start () {
		renderChildren.AddRange(GetComponentsInChildren<MeshRenderer>());
		particleChildren.AddRange(GetComponentsInChildren<ParticleSystem>());
	}

	public void StartMe() {
		StartSystem();
	}

	public void setOnCompleteHandler(Action onComplete){
		_onComplete = onComplete;
	}

	private void StartSystem() {
		foreach(MeshRenderer r in renderChildren) {
			// Fade-in and the delayed fade-out run independently for each material.
			StartCoroutine("IncreaseTintAlpha", r.material);
			StartCoroutine("WaitForDecrease", r.material);
		}
		foreach(ParticleSystem p in particleChildren) {
			p.Play();
		}

		if(particleChildren.Count > 0) {
			StartCoroutine("Complete",particleChildren[0].startLifetime);
		} else {
			StartCoroutine("Complete",timeToPlay);
		}
	}

	private IEnumerator Complete(float time){
		yield return new WaitForSeconds(time);
		if(_onComplete != null){
			_onComplete();
		}
	}

	private IEnumerator IncreaseTintAlpha(Material target)
	{
		yield return new WaitForEndOfFrame();

		Color col = target.GetColor("_TintColor");
		// Each step restarts the coroutine by name and raises alpha by two per second, so starting
		// from 0 it reaches 1 in about half a second.
		col.a += Time.deltaTime * 2;
		target.SetColor("_TintColor", col);

		if(col.a > 1.0f)
		{
			col.a = 1.0f;
			target.SetColor("_TintColor", col);
		} 
		else	
		{
			StartCoroutine("IncreaseTintAlpha", target);
		}
	}

	private IEnumerator WaitForDecrease(Material target)
	{
		yield return new WaitForSeconds(timeToPlay);
		StartCoroutine("DecreaseTintAlpha", target);
	}
	
	
	private IEnumerator DecreaseTintAlpha(Material target)
	{
		yield return new WaitForEndOfFrame();
		
		Color col = target.GetColor("_TintColor");
		col.a -= Time.deltaTime * 2;
		target.SetColor("_TintColor", col);
		
		// Below 0.1 the alpha snaps to zero and the chain of restarts stops.
		if(col.a < 0.1f)
		{
			col.a = 0f;
			target.SetColor("_TintColor", col);
		} 
		else	
		{
			StartCoroutine("DecreaseTintAlpha", target);
		}
	}
}
