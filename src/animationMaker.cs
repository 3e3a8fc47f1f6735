/*
 * Instantiates every prefab in myAnimations as a child of this object, all at the same local
 * position, positions[0]. If myAnimations has any entries, positions must have at least one
 * element.
 */
using UnityEngine;

public class animationMaker : MonoBehaviour
{
	public GameObject[] myAnimations;
	public Vector3[] positions;

	void Start()
	{
		foreach(GameObject anim in myAnimations)
		{
			GameObject animInst = Instantiate( anim, positions[0], Quaternion.Euler(new Vector3(0,0,0))) as GameObject;
			animInst.gameObject.transform.parent = gameObject.transform;
			// Instantiate placed the object at positions[0] in world space; after parenting, this
			// resets it as a local offset.
			animInst.transform.localPosition = positions[0];
		}
	}
}
