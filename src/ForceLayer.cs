/*
 * For Duration seconds after enable, sets this object's layer every frame to the lowest layer set
 * in the mask.
 */
using UnityEngine;
using System.Collections;

public class ForceLayer : MonoBehaviour
{
	public LayerMask Layer;
	public float Duration;
	
	void OnEnable()
	{
		StartCoroutine(EnforceLayer(LayerIndex(Layer.value), Duration));
	}
	
	/// <summary>
	/// Returns the index of the lowest set bit; mask 0b1000 gives 3, and an empty mask gives 0.
	/// </summary>
	private static int LayerIndex(int mask)
	{
		for (int i = 0; i < 32; i++)
		{
			if ((mask & (1 << i)) != 0)
				return i;
		}
		return 0;
	}
	
	IEnumerator EnforceLayer(int layer, float duration)
	{
		float startTime = Time.time;
		while(Time.time - startTime < duration)
		{
			transform.gameObject.layer = layer;
			yield return null;
		}
	}
	
}
