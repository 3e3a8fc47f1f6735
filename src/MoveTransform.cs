using System.Collections;
using UnityEngine;

/// <summary>
/// Slides its transform in and out of view: AnimateIn moves it from where it is to inPosition,
/// AnimateOut to outPosition (both local positions), eased over duration seconds. Both are
/// coroutines the caller yields on, so they end when the transform has arrived.
/// </summary>
public class MoveTransform : MonoBehaviour
{
	public Vector3 inPosition;
	
	public Vector3 outPosition;
	
	public float duration = 0.5f;
	
	public IEnumerator AnimateIn()
	{
		return MoveTo(inPosition);
	}
	
	public IEnumerator AnimateOut()
	{
		return MoveTo(outPosition);
	}
	
	private IEnumerator MoveTo(Vector3 target)
	{
		Vector3 start = transform.localPosition;
		float elapsed = 0f;
		while (elapsed < duration)
		{
			transform.localPosition = Vector3.Lerp(start, target, Mathf.SmoothStep(0f, 1f, elapsed / duration));
			yield return null;
			elapsed += Time.deltaTime;
		}
		// The last step may stop short of the end, so the target is set exactly.
		transform.localPosition = target;
	}
}
