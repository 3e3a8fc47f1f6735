/*
 * Shows and hides a field of star tiles, its child objects, one at a time; its state also gates
 * the blinking in StarView. Start hides every tile. starsOn schedules one enableStar per child 3 s
 * apart, each showing the first tile still hidden, so four tiles appear at 0, 3, 6 and 9 s.
 * starsOff works the same way in reverse, 1 s apart, and switchLight flips between the two.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace com.eltetro{
	public class StarsFieldView : EventView
	{
		public enum State{
			ON,
			OFF,
		}

		public State state;

		internal void init(){

		}
		protected override void Start() {
			foreach (Transform starsTile in transform){
				starsTile.GetComponent<Renderer>().enabled = false;
			}
			state = State.OFF;
		}
		
		public void starsOn() {
			state = State.ON;
			
			for (int i=0,count=transform.childCount;i<count;i++) {
				Invoke("enableStar", 3f * i);
			}
		}
		
		public void starsOff() {
			state = State.OFF;
			for (int i=0,count=transform.childCount;i<count;i++) {
				Invoke("disableStar", 1f * i);
			}
			
		}
		
		void enableStar() {
			foreach (Transform starsTile in transform) {
				if(!starsTile.gameObject.GetComponent<Renderer>().enabled) {
					starsTile.gameObject.GetComponent<Renderer>().enabled = true;
					break;
				}
			}
		}
	
		void disableStar() {
			foreach (Transform starsTile in transform) {
				if(starsTile.gameObject.GetComponent<Renderer>().enabled) {
					
					starsTile.gameObject.GetComponent<Renderer>().enabled = false;
					
					break;
				}
			}
		}
		
		public void switchLight() {
			if (state==State.ON) {
				starsOff();
			}
			else {
				starsOn();
			}
		}

	}
}
