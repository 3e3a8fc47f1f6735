/*
 * Play fades an AudioSource's volume from firstValue to finalValue over fadeDuration seconds, then
 * invokes completition.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class AudioFadeIn : MonoBehaviour
{
    public void Play()
    {
        GetComponent<AudioSource>().volume = firstValue;
        StartCoroutine(FadeIn());
    }

	public float fadeDuration = 1f;
	public float firstValue = 0f;
	public float finalValue = 1f;
	public System.Action completition;
    IEnumerator FadeIn()
    {
        float startTime = Time.timeSinceLevelLoad;
        while (Time.timeSinceLevelLoad - startTime < fadeDuration)
        {
            // Progress runs from 0 to 1 (0.5 s into a 1 s fade gives 0.5), and SmoothStep eases
            // both ends.
            float progress = (Time.timeSinceLevelLoad - startTime) / fadeDuration;
            GetComponent<AudioSource>().volume = Mathf.SmoothStep(firstValue, finalValue, progress);
        	yield return new WaitForEndOfFrame();
        }
        // Sets the exact end value, because the loop exits before progress reaches 1.
        GetComponent<AudioSource>().volume = finalValue;
        if (completition != null)
            completition();
    }
}
