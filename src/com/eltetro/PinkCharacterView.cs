/*
 * A character view whose three face children, happy, laugh and smile, are switched by the
 * expression methods so that exactly one renderer is enabled. It starts on smile. Play runs the
 * default clip of its Animation component, and PlaySound asks the main context to play "awesome".
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.injector.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;

namespace com.eltetro
{
	public class PinkCharacterView : EventView
	{
		/// <summary>
		/// Found in Start, so the expression methods only work after Start has run.
		/// </summary>
		private Transform happyTransform;
		private Transform laughTransform;
		private Transform smileTransform;

		// Init the controls
		protected override void Start ()
		{
			base.Start ();
			// Transform.Find returns null for a missing child, so a hierarchy without face/happy,
			// face/laugh or face/smile makes this chained lookup throw.
			happyTransform = transform.Find("face").Find("happy");
			laughTransform = transform.Find("face").Find("laugh");
			smileTransform = transform.Find("face").Find("smile");
			Smile ();
		}
		
		private void Happy()
		{
			happyTransform.GetComponent<Renderer>().enabled = true;
			laughTransform.GetComponent<Renderer>().enabled = false;
			smileTransform.GetComponent<Renderer>().enabled = false;
		}
		
		private void Laugh()
		{
			happyTransform.GetComponent<Renderer>().enabled = false;
			laughTransform.GetComponent<Renderer>().enabled = true;
			smileTransform.GetComponent<Renderer>().enabled = false;
		}
		
		private void Smile()
		{
			happyTransform.GetComponent<Renderer>().enabled = false;
			laughTransform.GetComponent<Renderer>().enabled = false;
			smileTransform.GetComponent<Renderer>().enabled = true;
		}

		private void PlaySound()
		{
			// AudioCallback is empty, so nothing follows the end of the sound.
			SoundEventData data = new SoundEventData("awesome", AudioCallback);
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
		}

		private void AudioCallback () {
		}

		public void Play()
		{
			transform.GetComponent<Animation>().Play();
		}

		private void Disable()
		{
			// Deactivating the GameObject also stops this view's updates and rendering.
			transform.gameObject.SetActive(false);
		}
	}
}
