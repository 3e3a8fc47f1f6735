using UnityEngine;

/// <summary>
/// Reports how far the object moved since the previous frame, for wave effects.
/// </summary>
public class WaveTrigger : MonoBehaviour {

	private Vector3 oldpos;
	public float distance;
	public float zeroDistanceTime;
	public bool AlwaysTrigger;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Until zeroDistanceTime has passed, distance reads 0 so the first frames don't count a
		// jump from the origin.
		if(Time.time > zeroDistanceTime)
		{
			distance =(transform.position - oldpos).magnitude;
		}
		else
		{
			distance =0;
		}
		oldpos = transform.position;
	}
}
