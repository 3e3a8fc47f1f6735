/*
 * Fades the renderer's shader float "_alpha" between 0 and Max over 0.3 seconds, starting hidden
 * because Awake sets it to 0. FadeIn and FadeOut turn the renderer on and start a coroutine. It
 * sets the value each frame with smoothstep easing, then calls the given callback.
 */
using UnityEngine;
using System.Collections;

public class FadeInPlane : MonoBehaviour
{
	public float Max = 1f;
	
	public float Alpha
	{
		set
		{
			gameObject.GetComponent<Renderer>().material.SetFloat("_alpha", value);
		}
		get
		{
			return gameObject.GetComponent<Renderer>().material.GetFloat("_alpha");
		}
	}
	
	void Awake()
	{
		Alpha = 0f;
	}
	
	public void FadeIn(System.Action completition)
	{
		gameObject.GetComponent<Renderer>().enabled = true;
		StartCoroutine(Fade(completition));
	}
	
	public void FadeOut(System.Action completition)
	{
		gameObject.GetComponent<Renderer>().enabled = true;
		StartCoroutine(DoFadeOut(completition));
	}
	
	IEnumerator Fade(System.Action completition)
	{
		float duration = 0.3f;
		float start = Time.timeSinceLevelLoad;
		while(Time.timeSinceLevelLoad - start < duration)
		{
			// Progress runs from 0 toward 1; at 0.15 s it is 0.5, which SmoothStep maps to half of
			// Max.
			float progress = (Time.timeSinceLevelLoad - start) / duration;
			Alpha = Mathf.SmoothStep(0f, Max, progress);
			yield return new WaitForEndOfFrame();
		}
		completition();
	}
	
	IEnumerator DoFadeOut(System.Action completition)
	{
		float duration = 0.3f;
		float start = Time.timeSinceLevelLoad;
		while(Time.timeSinceLevelLoad - start < duration)
		{
			float progress = (Time.timeSinceLevelLoad - start) / duration;
			// Same timing as Fade with the endpoints swapped, so alpha goes from Max down toward
			// 0.
			Alpha = Mathf.SmoothStep(Max, 0f, progress);
		    yield return new WaitForEndOfFrame(); 
		}
		completition();
	}
	
}
