/*
 * Plays a SmoothMoves bone animation on a creature when the board dispatcher reports a click on
 * one of its named parts. OnEnable subscribes to InteractionEvent.CLICK and stops the animation;
 * OnDisable unsubscribes.
 */
namespace com.eltetro
{
	using strange.extensions.mediation.impl;
	using UnityEngine;
	using strange.extensions.dispatcher.eventdispatcher.api;
	
	public class LilGuysView : EventView
	{
		public SmoothMoves.BoneAnimation anim;
		
		private ParticleSystem particles;
		
		private float lastTap = 0;

		internal void init(){
		
		}

		public void OnEnable()
		{
			GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, Click);
						
			anim.Stop();
		}
		
		public void OnDisable()
		{
			GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, Click);
			
		}
			
		private void Click(IEvent evt)
		{
			PayoffEventData data = evt.data as PayoffEventData;
			Debug.Log(data.transform.name);

			// Clicks are matched by the hit transform's exact name. "tail" plays the "tail fast"
			// clip, each other listed part plays a clip of its own name, and any other name plays
			// nothing.
			if(data.transform.name == "tail"){
				anim.Play("tail fast");
			}
			if(data.transform.name == "front flipper"){
				anim.Play("front flipper");
			}
			if(data.transform.name == "bottom fin"){
				anim.Play("bottom fin");
			}
			if(data.transform.name == "top fin"){
				anim.Play("top fin");
			}
			if(data.transform.name == "anal fin"){
				anim.Play("anal fin");
			}
			if(data.transform.name == "mouth"){
				anim.Play("mouth");
			}
			if(data.transform.name == "gills"){
				anim.Play("gills");
			}
		
		}
		
		
		
	}
	
}
