/*
 * Makes a boat crew member hop and then land back on its resting local position. The boat is taken
 * from the grandparent when not assigned, and its jumpCallback is hooked to Jump. A coroutine
 * moves the crew member each frame along a curve that slows as time since the jump grows, until
 * the next step would reach the resting height.
 */
using UnityEngine;
using System.Collections;
using Assets.scripts.core.events;

public class BoatCrewJump : MonoBehaviour {
	public com.eltetro.Boat boat;
	
	private float jumpstart;
	private Vector3 oldLocal = Vector3.zero;
	public float _jumpSpeed = 10;
	public float _fallSpeed = 300;
	
	void Start(){
		oldLocal = transform.localPosition;
		if (boat == null) {
			// The boat is looked up two levels up the hierarchy, so the crew is expected to sit
			// under an intermediate child of the boat.
			boat = transform.parent.parent.gameObject.GetComponent<com.eltetro.Boat>();
		}
		
		if (boat == null) {
			Debug.Log("No Boat Found for BoatCrewJump: " + name);
			Destroy(this);
			return;
		}
		
		boat.jumpCallback += Jump;
	}
	
	public void Jump()
	{
		
		// A nonzero jumpstart means a jump is still running, so overlapping calls are ignored
		// until ApplyJump resets it to 0.
		if(jumpstart != 0f) return;
		oldLocal = transform.localPosition;
		jumpstart = Time.time;
		
		StartCoroutine(ApplyJump());
	}
	
	void JumpStep(Vector3 _distance)
	{
		transform.Translate(_distance);
	}
	
	
	Vector3 GetDistance()
	{
		
		// The vertical step is (_jumpSpeed - 98.1·t²)·deltaTime·_fallSpeed, where t is the time
		// since the jump began. With the defaults 10 and 300 it is 3000·deltaTime at t=0 and turns
		// downward after about 0.32 s.
		return ((Vector3.up*_jumpSpeed) + Vector3.down * 98.1f * (Time.time - jumpstart)*(Time.time - jumpstart))*Time.deltaTime*_fallSpeed;
	}
	
	IEnumerator ApplyJump()
	{
		Vector3 _dist = GetDistance();
		JumpStep(_dist);
		PlaySound("jumpCrew");
		
		float oldtime = Time.time;
		Debug.Log(transform.localPosition.y+">="+oldLocal.y);
		while(transform.localPosition.y >= oldLocal.y)
		{
			Vector3 _distance = GetDistance();
			Vector3 futurepos = transform.localPosition + _distance;
			// The loop stops before any step that would reach or pass the resting height, and the
			// position is then snapped to oldLocal.
			if(futurepos.y > oldLocal.y){
				JumpStep(_distance);
				yield return new WaitForEndOfFrame();
			}
			else break;
		}
		Debug.Log("Finished");
		transform.localPosition = oldLocal;
		jumpstart = 0f;
	}
	
	private void PlaySound(string assetname)
	{
		com.eltetro.SoundEventData data = new com.eltetro.SoundEventData(assetname,null,0.3f,"SoundFX");
		com.eltetro.GameScene.MAIN.contextDispatcher.Dispatch(com.eltetro.SoundEvent.PLAY, data);
	}
}
