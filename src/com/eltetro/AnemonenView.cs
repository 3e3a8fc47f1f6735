/*
 * Opens and closes an anemone on each accepted tap, playing bone animations and sending sound
 * events. OnEnable hooks Clicked to the object's InputDetectable DOWN events and starts the idle
 * clip; OnDisable removes the hook. Clicked flips anemoneOpen: closing plays closeAnimation at
 * once, while opening runs a coroutine that plays openAnimation, waits for its length, then goes
 * back to idle. When fishtrayOpen is set, taps count only while the tray was found and is neither
 * visible nor showing.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections;
using SmoothMoves;

namespace com.eltetro
{
	public class AnemonenView : EventView
	{
		public BoneAnimation anim;
		private ParticleSystem particles;
		private float lastTap;
		private bool canReact;
		public bool playSound = false;
		public string soundName;
		private FishTrayView FishTrayView;
		public bool fishtrayOpen;
		
        /// <summary>
        /// Starts true, so the first accepted tap plays the close animation.
        /// </summary>
        private bool anemoneOpen = true;
        public string openAnimation = string.Empty;
        public string closeAnimation = string.Empty;
        public string idleAnimation = string.Empty;
		
		internal void init ()
		{
		}
		
		public new void OnEnable ()
		{		
			Debug.Log("ONENABLE CLICK ENGINE");
			InputDetectable inputDetectable = transform.GetComponent<InputDetectable> () as InputDetectable;
			inputDetectable.dispatcher.AddListener (InputEvent.DOWN, Clicked);
			anim.Play(idleAnimation);
			// The tray is looked up only when fishtrayOpen is set; otherwise FishTrayView stays
			// null, and Clicked does not read it because !fishtrayOpen already passes the check.
			if (fishtrayOpen)
			{
				//get fishtray
				FishTrayView = (FishTrayView)FindObjectOfType(typeof(FishTrayView));
			}
		}
		
		public new void OnDisable ()
		{
			InputDetectable inputDetectable = transform.GetComponent<InputDetectable> () as InputDetectable;
			inputDetectable.dispatcher.RemoveListener (InputEvent.DOWN, Clicked);
		}
		
		private void Clicked (IEvent evt)
		{
			//asume tray open is good is the tray is NULL AND fishtrayOpen is false
			if (FishTrayView != null && !FishTrayView.TrayVisible && !FishTrayView.TrayShowing || !fishtrayOpen)
			{
		        // Reached when fishtrayOpen is false, or when the tray is present, hidden and not
		        // showing; && binds tighter than ||, so the tray checks apply only when
		        // fishtrayOpen is true.
		        if (anemoneOpen)
		        {
		            anim.Play(closeAnimation);
		            anemoneOpen = false;
		            SoundEventData effect2 = new SoundEventData("anemoneclose", delegate
		                                                        {
		            });
		            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, effect2);
		        }
		        else
		        {
		            StartCoroutine(PlayQueuedAnimations(idleAnimation, openAnimation));
		            // The flag flips at once, not when the coroutine ends, so a tap during the
		            // open clip closes the anemone again.
		            anemoneOpen = true;
		        }
		
		        if (playSound)
		        {
		          SoundEventData effect = new SoundEventData(soundName, delegate
		                {
		                });
		          GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, effect);
		        }
			}
		}
		
	    private IEnumerator PlayQueuedAnimations(string idleAnim, string actionAnim)
	    {
	        anim.Play(actionAnim);
	        SoundEventData effect3 = new SoundEventData("anemoneopen", delegate
	               {
	               });
	        GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, effect3);
	        // Waits for the open clip's full length in seconds, so idle starts only after the clip
	        // has played once.
	        yield return new WaitForSeconds(anim[actionAnim].length);
	        anim.Stop(actionAnim);
	        anim.Play(idleAnim);
	    }
	}
}
