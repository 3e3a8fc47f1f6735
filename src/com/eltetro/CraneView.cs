/*
 * Plays the "open" bone animation and two sound events whenever the object's input component
 * reports a press. OnEnable attaches the listener and OnDisable detaches it, so the object must
 * carry an InputDetectable component for either call to work.
 */
using UnityEngine;
using SmoothMoves;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using com.eltetro.signals;

namespace com.eltetro {
	public class CraneView : EventView
	{
		public BoneAnimation anim;

		public CraneView()
		{
		}

		internal void init()
		{
			
		}

		public void OnEnable()
		{
			InputDetectable input = transform.GetComponent<InputDetectable>();
			input.dispatcher.AddListener(InputEvent.DOWN, this.Clicked);
		}
		
		public void OnDisable()
		{
			InputDetectable input = transform.GetComponent<InputDetectable>();
			input.dispatcher.RemoveListener(InputEvent.DOWN, this.Clicked);
		}
		
		private void Clicked(IEvent evt) {
			anim.Play("open");

			// Both sounds go through the main scene's context dispatcher with empty completion
			// callbacks, so nothing runs when they finish.
			SoundEventData sound = new SoundEventData("subarm", ()=>{});
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, sound);

			SoundEventData sound2 = new SoundEventData("subarm_fx", ()=>{});
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, sound2);
		}

	}
}
