/*
 * Shows and hides a boat engine's particle and mesh effects around a click-triggered run. Init
 * stores each particle system's emission rate, then mutes the particles and hides the meshes. Run
 * restores the rates, shows the meshes and starts one coroutine that turns them off again once
 * timeToDeactivate passes. A click on this detectable is forwarded through OnClick, to which the
 * boat hooks its jetski start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.scripts.core.io;
using System.Collections;

[System.Serializable]
public class ParticleData {
	public ParticleSystem p;
	public float oldEmission;
}

public class BoatEngineActivate : com.eltetro.InputDetectable {
	private com.eltetro.Boat boat;
	public List<ParticleData> particles = new List<ParticleData>();
	
	public List<MeshRenderer> hideShow = new List<MeshRenderer>();
	
	public System.Action OnClick;
	private float timeToDeactivate;
	private bool running = false;
	
	private float oldRate;
	protected override void OnInputClick() {
		// Clicks are ignored while the engine is above a world height of 2500.
		if (transform.position.y > 2500)
		{
			return;
		}
		
		base.OnInputClick();
		OnClick();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		running = false;
	}
	
	public void Run()
	{
		// A Run call while the effects are already active only moves the deadline, because Go
		// rereads timeToDeactivate every frame.
		timeToDeactivate = Time.time + 2.0f;
		
		if (particles != null)
		{
			foreach (ParticleData data in particles)
			{
				data.p.emissionRate = data.oldEmission;
				
			}
		}
		
		foreach (MeshRenderer mr in hideShow)
		{
			mr.enabled = true;
			
		}
		
		if (!running)
		{
			StartCoroutine(Go());
		}
	}
	
	public void Init()
	{
		if (particles != null)
		{
			foreach (ParticleData data in particles)
			{
				// The saved rate is what Run restores, so Init has to run before Run.
				data.oldEmission = data.p.emissionRate;;
				data.p.emissionRate = 0;
				
			}
		}
		
		foreach (MeshRenderer mr in hideShow)
		{
			mr.enabled = false;
			
		}
	}
	
	private IEnumerator Go()
	{
		running = true;
		// The wait can be lengthened by a later Run or by AddFXTime.
		while (Time.time < timeToDeactivate)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if (particles != null)
		{
			foreach (ParticleData data in particles)
			{
				data.p.emissionRate = 0;
				
			}
		}
		
		foreach (MeshRenderer data in hideShow)
		{
			data.enabled = false;
		}
		
		running = false;
	}
	
	public void AddFXTime(float _addTime)
	{
		timeToDeactivate += _addTime;
	}
	
	public void UpdateMe(float dir)
	{
		Vector3 _pos = transform.localPosition;
		// Mirrors the engine's local x to face opposite to dir. For example, x=50 becomes -50 for
		// dir 1 and 50 for dir -1.
		_pos.x = Mathf.Abs(_pos.x)*-dir;
		transform.localPosition = _pos;
		Debug.Log(_pos.x);
	}
}
