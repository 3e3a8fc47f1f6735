using UnityEngine;

public class DropAndBounce : MonoBehaviour {
	//along an original vertical waypoint position
	public Transform target;
	public float duration;
	public float delay;
	
	private void OnEnable()
	{
		// Waits delay seconds on every enable.
		Invoke("Animate", delay);
	}
	
	private void Animate()
	{
		Go.to( transform, duration, new GoTweenConfig()
			.position(target.position) //drop to target
			.setEaseType(GoEaseType.BackOut) ); //bounce little
	}

	private void SceneWillEnd()
	{
		Go.killAllTweensWithTarget( transform );
	}

}
