/*
 * Enables the assigned Behaviour when its private Perform method is invoked.
 */
using UnityEngine;

public class EnableBehavior : MonoBehaviour
{
	public Behaviour behavior;
	
	private void Perform()
	{
		behavior.enabled = true;
	}
}
