/*
 * Loads a wind particle prefab beside this object, then each frame moves it to the object and sets
 * emission to 300 while the object is descending above y 3500, else 0.
 */
using UnityEngine;

namespace com.eltetro
{
    class Wind : MonoBehaviour
{
	private GameObject windPrefab;
	private ParticleSystem windInstance;
	
	private Transform t;
	
	void  Start ()
	{
		t = transform;
		windPrefab = Resources.Load("aquarium/submarine/wind", typeof(GameObject)) as GameObject;
		
		windInstance = (Instantiate(windPrefab) as GameObject).GetComponent<ParticleSystem>();
		// As a sibling rather than a child, the effect does not follow this object by itself, so
		// Update copies the position every frame.
		windInstance.transform.parent = t.parent;
	}
	
	private void  Update ()
	{
		// Blows only while falling and above y 3500.
		active = oldPosVertical > t.position.y && transform.position.y > 3500;
		oldPosVertical = t.position.y;

        windInstance.transform.position = t.position;
		if (active) {
			windInstance.emissionRate = 300;
		} else {
			windInstance.emissionRate = 0;
		}
	}
    private float oldPosVertical = 0;
    bool active;
}

}
