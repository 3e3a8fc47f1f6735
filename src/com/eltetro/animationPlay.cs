/*
 * Plays the SmoothMoves bone animation on this object when a board click hits hitboxName or any
 * name in althitboxes, optionally with sounds. In NeedsRelease mode, Click loops the clip and sets
 * alreadyPlaying. A matching Release then starts WaitForRelease, which waits delayBeforeRelease,
 * stops the looping sounds and clip, and plays idleAnim. OnEnable and OnDisable add and remove
 * both listeners on the board dispatcher.
 */
namespace com.eltetro
{
	using strange.extensions.mediation.impl;
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using strange.extensions.dispatcher.eventdispatcher.api;
	
	public class animationPlay : EventView
	{
		public List<string> althitboxes = new List<string>();
		
		public string idleAnim = "none";
		
		public bool NeedsRelease = false;
		public string myAnimationName;
		public string hitboxName;
		public bool playSound = false;
		
		public string soundName;
		public string secondSoundName;
		private SmoothMoves.BoneAnimation myAnimationData;
		
		private ParticleSystem particles;
		
		private float lastTap = 0;
		
		public float delayBeforeRelease = 0;
		/// <summary>
		/// Blocks further clicks while a looping clip waits for release. Any Release that does not
		/// start WaitForRelease clears it at once.
		/// </summary>
		bool alreadyPlaying = false;
		
		internal void Awake(){
			
			myAnimationData = this.gameObject.GetComponent<SmoothMoves.BoneAnimation>();
			
		}		
		
		public void OnEnable()
		{
			GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, Click);
			GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.RELEASE, Release);
			
			myAnimationData.Stop();
			// A clip named flag_wave always runs in release mode, whatever NeedsRelease was set
			// to.
			if(myAnimationName == "flag_wave"){
				NeedsRelease = true;
			}
		}
		
		public void OnDisable()
		{
			GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, Click);
			GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.RELEASE, Release);
			
		}
		
		public void Release(IEvent evt)
		{
			bool hittingOne = false;
			PayoffEventData data = evt.data as PayoffEventData;
			Debug.Log(data.transform.name);
			foreach (string items in althitboxes){
				if(data.transform.name == items){
					hittingOne = true;
				}
			}
			if(data.transform.name == hitboxName){
				hittingOne = true;
			}
			if(NeedsRelease && hittingOne != false){
				StartCoroutine(WaitForRelease());
			} else {
				alreadyPlaying = false;
			}
		}
		
		private IEnumerator WaitForRelease(){
			yield return new WaitForSeconds(delayBeforeRelease);
			alreadyPlaying = false;
			SoundSubmarine.StopSoundLoop(soundName);
			
			if (!string.IsNullOrEmpty(this.secondSoundName))
			{
				SoundSubmarine.StopSoundLoop(secondSoundName);
			}
				
			// The Animation component's wrap mode is set to Once, then the clip is stopped.
			// idleAnim takes over unless it is "none" or empty.
			this.GetComponent<Animation>().wrapMode = WrapMode.Once;
			myAnimationData.Stop(myAnimationName);
			
			if(idleAnim != "none" && idleAnim != string.Empty ){
				myAnimationData.Play(idleAnim);
			}
		}

		public void Click(IEvent evt)
		{
			PayoffEventData data = evt.data as PayoffEventData;
			Debug.Log(data.transform.name);
			if(this.alreadyPlaying){
				return;
			}
			// An alternate hitbox restarts the clip but returns before the sound code, so only a
			// hit on hitboxName plays sounds.
			foreach (string items in althitboxes){
				if(data.transform.name == items){
					if(NeedsRelease){
						this.GetComponent<Animation>().wrapMode = WrapMode.Loop;
						alreadyPlaying = true;
					}
					myAnimationData.Stop(myAnimationName);
					myAnimationData.Play(myAnimationName);
					return;
				}
			}
			if(data.transform.name == hitboxName){
				if(NeedsRelease){
					this.GetComponent<Animation>().wrapMode = WrapMode.Loop;
					alreadyPlaying = true;
				}
				myAnimationData.Stop(myAnimationName);
				myAnimationData.Play(myAnimationName);
				if(playSound){
					// In release mode the sounds run as loops at 0.3, which WaitForRelease stops.
					// Otherwise each plays once through a SoundEvent.PLAY dispatch. The second
					// sound is used only when secondSoundName is set.
					if(NeedsRelease){
						SoundSubmarine.PlaySoundLoop(soundName, 0.3f);
						
						if (!string.IsNullOrEmpty(this.secondSoundName))
						{
							SoundSubmarine.PlaySoundLoop(secondSoundName, 0.3f);
						}
					} else {
						SoundEventData soundData = new SoundEventData(soundName, delegate { });
						GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundData);
						
						if (!string.IsNullOrEmpty(this.secondSoundName))
						{
							SoundEventData secondSoundData = new SoundEventData(secondSoundName, delegate { });
							GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, secondSoundData);
						}
					}
				}
				return;
			}
		}
		
		
		
	}
	
}
