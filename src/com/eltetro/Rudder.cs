/*
 * Loops the boat's rudder bone animation while a rudder or engine hitbox is pressed, but only
 * after the rudder piece has been completed. A PIECE_COMPLETE event on the board dispatcher with
 * pieceId "rudder" sets canInteract; until then Click and Release return immediately.
 */
namespace com.eltetro
{
	using strange.extensions.mediation.impl;
	using UnityEngine;
	using strange.extensions.dispatcher.eventdispatcher.api;
	
	public class Rudder : EventView
	{
		public SmoothMoves.BoneAnimation anim;
		public string idle = string.Empty;
		
		private ParticleSystem particles;
		
		private float lastTap = 0;

        /// <summary>
        /// Starts false and is set true only by Complete; nothing in this class resets it.
        /// </summary>
        private bool canInteract = false;

		internal void init(){
		
		}

		public void OnEnable()
		{
			GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, Click);
			GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.RELEASE, Release);
            GameScene.BOARD.contextDispatcher.AddListener(GameBoardEvent.PIECE_COMPLETE, Complete);
			
			anim.Stop();
		}
		
		public void OnDisable()
		{
			GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, Click);
			GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.RELEASE, Release);
            GameScene.BOARD.contextDispatcher.RemoveListener(GameBoardEvent.PIECE_COMPLETE, Complete);
		}
		
		public void Complete(IEvent evt)
		{
			GameBoardEventData data = (GameBoardEventData)evt.data;
            Debug.Log(data.pieceId);
			if(data.pieceId == "rudder"){
				canInteract = true;
			}
		}
        private void Release(IEvent evt)
        {
            if (!this.canInteract)
            {
                return;
            }

            PayoffEventData data = evt.data as PayoffEventData; 
        	Debug.Log(data.transform.name);
        	if(data.transform.name == "rudderHit" || data.transform.name == "engineHit" ){
        		// Switching to WrapMode.Once means the clip started by Click is no longer set to
        		// loop.
        		anim.wrapMode = WrapMode.Once;
        	}
        	
        }
		private void Click(IEvent evt)
		{
            if (!this.canInteract)
            {
                return;
            }

			PayoffEventData data = evt.data as PayoffEventData; 
			Debug.Log(data.transform.name);
			// A click on either hitbox sets looping, plays the rudder clip and dispatches the
			// boat_rudder sound.
			if(data.transform.name == "rudderHit" || data.transform.name == "engineHit" ){
				anim.wrapMode = WrapMode.Loop;
				anim.Play("rudder");
				
				SoundEventData soundData = new SoundEventData("boat_rudder", delegate { });
				GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundData);
			}
		}
	}	
}
