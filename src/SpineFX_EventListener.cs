/*
 * Listens to a SkeletonAnimation's Spine events and reacts to the one named EventName by playing a
 * sound and/or a particle system. Subscription happens in a coroutine that waits for the animation
 * state to exist. OnDisable cancels or undoes it, so each enable cycle subscribes at most once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using com.eltetro;

public class SpineFX_EventListener : MonoBehaviour 
{
	
	/// <summary>
	/// Inspector Settings
	/// </summary>
	public SkeletonAnimation _anim;
	public ParticleSystem ParticleSystemToPlay;
	
	[SpineAnimation]
	public string AnimationName = string.Empty;
	public string EventName = string.Empty;
	public string SoundToPlay = string.Empty;
	
	/*
	 * private variables
	 */
	private bool registered;
	
	void OnEnable()
	{

		// Guards against subscribing a second time while an earlier subscription is still active.
		if (registered)
			return;
		
		// Started by name so that OnDisable can stop a pending registration with
		// StopCoroutine("Register").
		StartCoroutine("Register");
	}
	
	public void OnDisable()
	{
		StopCoroutine("Register");
		if (registered && _anim != null)
		{
			_anim.state.Event -= this.OnEvent;
		}
		
		// Cleared so that the next OnEnable registers again.
		registered = false;
	}
	
	IEnumerator Register ()
	{
		// If nothing is assigned in the inspector, it searches this object and its parents.
		if (_anim == null)
			_anim = GetComponentInParent<SkeletonAnimation>();
		
		// Polls each end of frame until the state is created.
		while (_anim.state == null)
			yield return new WaitForEndOfFrame();
		
		_anim.state.Event += OnEvent;
		registered = true;
	}
	
	void OnEvent (Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		if (e.Data.name == EventName)
		{
			// An empty AnimationName accepts the event from any animation; otherwise the current
			// animation on the event's track must match.
			if (AnimationName == string.Empty || AnimationName == state.GetCurrent(trackIndex).animation.name)
			{
				if (SoundToPlay != string.Empty)
                    SoundEventData.Play(SoundToPlay, null);
				
				if (ParticleSystemToPlay != null)
					ParticleSystemToPlay.Play();
			}
		}
		
	}
}
