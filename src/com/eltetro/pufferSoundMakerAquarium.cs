/*
 * Plays puffer inflate and deflate sounds. It listens for animation user triggers tagged "inflate"
 * or "deflate" and dispatches a sound-play event through the main scene's dispatcher. The handler
 * is registered on enable and removed on disable.
 */
using UnityEngine;
using SmoothMoves;
using strange.extensions.mediation.impl;

namespace com.eltetro {
	public class pufferSoundMakerAquarium : EventView  {

		BoneAnimation anim;

		/// <summary>
		/// Awake caches the animation before OnEnable registers with it.
		/// </summary>
		public void Awake()
		{
			this.anim = this.GetComponent<BoneAnimation>();
		}
		
		private void UserTrigger(UserTriggerEvent userTriggerEvent) {
			if(userTriggerEvent.tag == "deflate") {
				Debug.Log("Puffer Deflate");
				SoundEventData ev = new SoundEventData("pufferdeflate", ()=>{}, -1f,"SoundFX",null,null);
				GameScene.MAIN.contextDispatcher.Dispatch (SoundEvent.PLAY, ev);
			}
			if(userTriggerEvent.tag == "inflate") {
				Debug.Log("Puffer Inflate");
				SoundEventData ev = new SoundEventData("pufferinflate", ()=>{}, -1f,"SoundFX",null,null);
				GameScene.MAIN.contextDispatcher.Dispatch (SoundEvent.PLAY, ev);
			}
		}
		
		public void OnEnable() {        
			anim.RegisterUserTriggerDelegate(UserTrigger);
		}
		
		public void OnDisable() {
			anim.UnregisterUserTriggerDelegate(UserTrigger);
		}
	}
}
