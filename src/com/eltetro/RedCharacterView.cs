/*
 * A character view with four parts: happy and smile under "face", plus spin and body directly
 * under the root. Happy and Smile show the body with one face each, while Spin hides the body and
 * both faces and shows only the spin part. Unlike the pink character, Start sets no expression, so
 * the first look is whatever the scene's renderers hold.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.injector.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;

namespace com.eltetro
{
	public class RedCharacterView : EventView
	{
		/// <summary>
		/// Found in Start; every expression method dereferences all four, so all must exist.
		/// </summary>
		private Transform happyTransform;
		private Transform smileTransform;
		private Transform spinTransform;
		private Transform bodyTransform;

		// Init the controls
		protected override void Start ()
		{
			base.Start ();
			happyTransform = transform.Find ("face").Find ("happy");
			smileTransform = transform.Find ("face").Find ("smile");
			// Spin and body are direct children, not under "face".
			spinTransform = transform.Find ("spin");
			bodyTransform = transform.Find ("body");
		}
		
		private void Happy()
		{
			happyTransform.GetComponent<Renderer>().enabled = true;
			spinTransform.GetComponent<Renderer>().enabled = false;
			smileTransform.GetComponent<Renderer>().enabled = false;
			bodyTransform.GetComponent<Renderer>().enabled = true;
		}
		
		private void Spin()
		{
			happyTransform.GetComponent<Renderer>().enabled = false;
			spinTransform.GetComponent<Renderer>().enabled = true;
			smileTransform.GetComponent<Renderer>().enabled = false;
			// The body is hidden as well, so the spin part stands in for the whole figure.
			bodyTransform.GetComponent<Renderer>().enabled = false;
		}
		
		private void Smile()
		{
			happyTransform.GetComponent<Renderer>().enabled = false;
			spinTransform.GetComponent<Renderer>().enabled = false;
			smileTransform.GetComponent<Renderer>().enabled = true;
			bodyTransform.GetComponent<Renderer>().enabled = true;
		}

		private void PlaySound()
		{
			// Dispatched on the main context with an empty callback, so nothing runs after
			// playback.
			SoundEventData data = new SoundEventData("awesome", AudioCallback);
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
		}

		private void AudioCallback () {
		}

		public void Play()
		{
			// Plays the Animation component's default clip.
			transform.GetComponent<Animation>().Play();
		}

		private void Disable()
		{
			transform.gameObject.SetActive(false);
		}
	}
}
