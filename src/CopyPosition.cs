/*
 * Keeps the chosen axes of this object's world position equal to the target's. It does this once
 * on enable and again every frame, and axes left unchecked keep their own value.
 */
using UnityEngine;

public class CopyPosition : MonoBehaviour {
	
	public bool X;
	public bool Y;
	public bool Z;
	public Transform Target;
	
	void OnEnable(){
		//UPDATE THE LOCATION IMMEDIATELY!!!
		if(Target != null){
			// Starts from the current position so only flagged components change; with only Y set,
			// x and z stay put.
			Vector3 pos = transform.position;
			if(X){
				pos.x = Target.transform.position.x;
			}
			if(Y){
				pos.y = Target.transform.position.y;
			}
			if(Z){
				pos.z = Target.transform.position.z;
			}
			transform.position = pos;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Target != null){
			Vector3 pos = transform.position;
			if(X){
				pos.x = Target.transform.position.x;
			}
			if(Y){
				pos.y = Target.transform.position.y;
			}
			if(Z){
				pos.z = Target.transform.position.z;
			}
			transform.position = pos;
		}
	}
}
