/*
 * Eases the local position toward the point last given to GotoPos, one SmoothDamp step each time
 * the owner calls UpdateMe.
 */
using UnityEngine;

public class VisualFloater : MonoBehaviour {
	
	/// <summary>
	/// SmoothDamp's running velocity, kept between calls so the easing stays continuous.
	/// </summary>
	Vector3 velDump = Vector3.zero;
	Vector3 target = Vector3.zero;
	public float speed = 0.1f;

	public VisualFloater () {}
	
	public void GotoPos(Vector3 _target)
	{
		target = _target;
	}
	
	public void UpdateMe()
	{
		this.transform.localPosition = Vector3.SmoothDamp(this.transform.localPosition, target,ref velDump, speed*Time.deltaTime);
	}
}
