/*
 * Places the object named foreground0 at this view's x and z with y set to yPos, and records that
 * spot as initPos. If yOffScreen is non-zero, it then moves the water to that height instead.
 * PayoffBoatView later moves the water back to initPos.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace com.eltetro{
	public class Water2DView : View{
		private GameObject water;
		public float yOffset;
		public Vector3 initPos;
		
		public float yPos;
		public float yOffScreen;
		
		internal void init(){
			
		}
		
		protected override void Start(){
			
			water=GameObject.Find("foreground0");
			water.transform.position = new Vector3(transform.position.x,yPos,transform.position.z);
			initPos = water.transform.position;
			
			// A value of zero means the water is not placed off screen.
			if(yOffScreen!=0){
				water.transform.position = new Vector3(initPos.x,yOffScreen,initPos.z);
			}

		}
		
		public void OnDisable(){
		}
		
		private void OnEnable(){
			
		}
		
		
		protected override void OnDestroy(){
			Debug.Log("Water2DView destroy");
		}

	}
}
