/*
 * Spins a tk2dSprite continuously, and each time it is enabled fades it in over 0.3 seconds of
 * real time, then calls onReadyAction.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class loadingRotate : MonoBehaviour {
	
	private tk2dSprite sprite;
	public Action onReadyAction;

	private float Alpha
	{
		get { return sprite.color.a; }
		set { this.sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, value ); }
	}

	void OnEnable () {
		sprite = this.GetComponent<tk2dSprite>();
		StartCoroutine( Fade( this.onReadyAction) );
	}

	void Update ()
	{
		// Turns 50 degrees per second about the negative z axis.
		transform.Rotate(Vector3.back * Time.deltaTime*50);

	}

	private IEnumerator Fade( System.Action completition )
	{
		float duration = 0.3f;
		float start = Time.realtimeSinceStartup;
		// Uses real time so the fade ignores Time.timeScale; a progress of 0.5 gives alpha 0.5
		// through SmoothStep.
		while( Time.realtimeSinceStartup - start < duration )
		{

			float progress = ( Time.realtimeSinceStartup - start ) / duration;
			Alpha = Mathf.SmoothStep( 0, 1, progress );
			yield return new WaitForEndOfFrame();

		}
		if( completition != null )
			completition();
	}
}
