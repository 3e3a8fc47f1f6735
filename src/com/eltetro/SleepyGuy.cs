/*
 * Dispatches the boatsleeping sound through the main context dispatcher each time the sibling
 * InputDetectable reports a touch down. OnEnable and OnDisable add and remove that listener.
 */
namespace com.eltetro
{
	using strange.extensions.mediation.impl;
	using UnityEngine;
	using strange.extensions.dispatcher.eventdispatcher.api;
	
	public class SleepyGuy : EventView
	{
		public SmoothMoves.BoneAnimation anim;
		
		private ParticleSystem particles;
		
		private float lastTap = 0;
		
		internal void init(){
		
		}

		public void OnEnable()
		{
			InputDetectable inputDetectable = this.transform.GetComponent<InputDetectable>();
			inputDetectable.dispatcher.AddListener(InputEvent.DOWN, this.Clicked);
						
		}
		
		public void OnDisable()
		{
			InputDetectable inputDetectable = this.transform.GetComponent<InputDetectable>();
			inputDetectable.dispatcher.RemoveListener(InputEvent.DOWN, this.Clicked);
			
		}
			
		private void Clicked(IEvent evt){
			// The empty delegate is passed as the sound's callback.
			SoundEventData soundData = new SoundEventData("boatsleeping", delegate { });

			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundData);
		}
		
	}
	
}
