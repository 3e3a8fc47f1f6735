using UnityEngine;
using SmoothMoves;

/// <summary>
/// Plays the walk animation on the assigned bone animation at start.
/// </summary>
public class GreenGuy : MonoBehaviour {

	public BoneAnimation anim;

	// Use this for initialization
	void Start () {

		anim.CrossFade("walk");
	}

	// Update is called once per frame
	void Update () {

	}
}
