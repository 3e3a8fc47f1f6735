/*
 * Logs a fixed message when the component wakes; does nothing else.
 */
using UnityEngine;

public class levelAddi : MonoBehaviour
{
	public levelAddi()
	{}

	void Awake () 
	{
		Debug.Log("Wake me up before you GOGO");
	}
	
	void Update ()
    {}
}
