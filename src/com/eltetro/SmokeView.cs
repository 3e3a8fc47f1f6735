/*
 * Drifts, grows and fades a smoke puff on every fixed step, and removes it once it rises above
 * destroyAtY. Each step adds modifyLocationOverTime to the local position and modifyScaleOverTime
 * to the scale, and lowers the sprite alpha by alphaFadeStep, e.g. from 1 to 0 in 100 steps at
 * .01.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace com.eltetro{
	public class SmokeView : EventView{

		private tk2dSprite sprite;
		public Vector3 modifyLocationOverTime;
		public float destroyAtY;
		public Vector3 modifyScaleOverTime=new Vector3(0.002f,0.002f,0.002f);
		public float alphaFadeStep = .01f;

		internal void init(){
			
		}
	
		protected override void Start(){
			sprite=GetComponent<tk2dSprite>();
		}
		
		void FixedUpdate(){
			transform.localPosition=transform.localPosition+modifyLocationOverTime;
			transform.localScale += modifyScaleOverTime;
			
			if(sprite!=null){
				Color thisColor = sprite.color;
				thisColor.a -= alphaFadeStep;
				
				sprite.color = thisColor;
			}
			
			// A destroyAtY of 0 turns the height check off.
			if(destroyAtY!=0){
				if(transform.position.y>destroyAtY)
					Destroy(transform.gameObject);
			}
		}
	}
}
