/*
 * Opens the clam on a tap, playing its animation and sounds, and plays the shut sound when the
 * animation raises its "clamClose" trigger. OnEnable and OnDisable add and remove the tap listener
 * and the trigger delegate in pairs. The touched flag ties a tap to the later trigger.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using SmoothMoves;

namespace com.eltetro
{	
	public class clamView : EventView
	{
		public BoneAnimation anim;
		
		private bool touched = false;
		private FishTrayView FishTrayView;
		
		public bool fishtrayOpen = false;

		public bool reefClam = false;
		
		internal void init()
		{
		}
		
		public void OnEnable()
		{
			InputDetectable detectable = transform.GetComponent<InputDetectable>();
			detectable.dispatcher.AddListener (InputEvent.DOWN, Clicked);
			anim.RegisterUserTriggerDelegate(UserTrigger);

			if (fishtrayOpen)
			{
				// The tray is looked up only here, so it stays null if none exists when the clam
				// is enabled.
				FishTrayView = (FishTrayView) FindObjectOfType(typeof(FishTrayView));
			}
		}

		public void OnDisable()
		{
			InputDetectable detectable = transform.GetComponent<InputDetectable> ();
			detectable.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
			anim.UnregisterUserTriggerDelegate(UserTrigger);
		}

		//Clicked event for listener
		private void Clicked(IEvent evt)
		{
			// With fishtrayOpen false, every tap plays. With it true, a tap plays only when a tray
			// was found and it is neither visible nor showing.
			if ((FishTrayView != null && !FishTrayView.TrayVisible && !FishTrayView.TrayShowing) || fishtrayOpen == false)
			{
				anim.Play ("clam animation");
				
				SoundEventData soundEvent = new SoundEventData("clamopen", ()=> {});
				GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,soundEvent);

				if (reefClam)
				{
					SoundEventData soundEvent2 = new SoundEventData("reef_clam", ()=> {});
					GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,soundEvent2);
				}

				touched = true;
			}
		}

		private void UserTrigger(SmoothMoves.UserTriggerEvent userTriggerEvent)
		{
			// A trigger with no tap before it plays no sound, and each tap allows one shut sound.
			if(userTriggerEvent.tag == "clamClose" && touched)
			{
				SoundEventData soundEvent = new SoundEventData("clamshut", ()=> {});
				GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,soundEvent);
				touched = false;
			}
		}
	}
}
