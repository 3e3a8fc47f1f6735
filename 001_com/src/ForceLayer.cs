using UnityEngine;
using System.Collections;

public class ForceLayer : MonoBehaviour
{
	public LayerMask Layer;
	public float Duration;
	
	void OnEnable()
	{
		StartCoroutine(EnforceLayer(Layer.value, Duration));
	}
	
	IEnumerator EnforceLayer(int layer, float duration)
	{
		float startTime = Time.time;
		// Reapplies the layer every frame for Duration seconds, overriding any other change made
		// meanwhile.
		while(Time.time - startTime < duration)
		{
			transform.gameObject.layer = layer;
			yield return null;
		}
	}
	
}
