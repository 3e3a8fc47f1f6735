/*
 * Polls the Escape key every frame. Unity reports the Android back button as Escape. On a press it
 * invokes the inspector UnityEvent first, then the OnReturn action set from code.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class AndroidBackButtonBehaviour : MonoBehaviour
{
	public Action OnReturn = () => { };
	[SerializeField]
	private UnityEvent OnHitEscape = new UnityEvent();

	public void Update()
	{
        if(Input.GetKeyDown(KeyCode.Escape))
        {
			OnHitEscape.Invoke();
			OnReturn.Invoke();
        }
	}
}
