/*
 * Destroys its game object timeOut seconds after creation, first unparenting its children if asked
 * so they outlive it.
 */
using UnityEngine; 
using System; 

[Serializable]
public class TimedObjectDestructor : MonoBehaviour {

	public float timeOut = 1.0f;
	public bool detachChildren = false;

	public virtual void  Awake (){
		Invoke ("DestroyNow", timeOut);
	}


	public virtual void  DestroyNow (){
		if (detachChildren) {
			transform.DetachChildren ();
		}
		DestroyObject (gameObject);
	}


	public virtual void  Main (){}

}
