/*
 * Turns a model to face right or left. SetDir keeps only the sign of its input, and Mathf.Sign(0)
 * is 1, so zero faces right (yaw 0); negatives yaw 180; X stays at -90.
 */
using UnityEngine;

public class BoatSwitchDirections : MonoBehaviour
{
	float dirRight = 1;
	
	public void SetDir(float _right)
	{
		dirRight = Mathf.Sign(_right);
		UpdateDir(dirRight);
	}
	
	void UpdateDir(float dir)
	{
		if(dir > 0)
		{
			transform.localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
		}
		else
		{
			transform.localRotation = Quaternion.Euler(new Vector3(-90, 180, 0));
		}
	}
}
