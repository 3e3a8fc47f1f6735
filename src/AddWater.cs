/*
 * On start, loads a Resources prefab and instantiates one copy.
 */
using UnityEngine;

public class AddWater : MonoBehaviour
{
	void Start()
	{
		GameObject objj = Resources.Load ("payoffs/prefab/Test", typeof(GameObject)) as GameObject;
		Instantiate (objj);
	}
	
	void Update()
	{
		
	}
}
