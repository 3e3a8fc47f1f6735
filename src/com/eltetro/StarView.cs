/*
 * Makes one star blink: while the starsField object's StarsFieldView is ON, it toggles its
 * renderer every flickTime seconds, a value picked once per star in the range .5–3 s.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace com.eltetro{
	public class StarView : EventView{
		
	    private float flickTime;
	    private float nextFlick;
	    private StarsFieldView field;

		internal void init(){
			
		}
		
	    protected override void Start(){
			// Requires an object named starsField with a StarsFieldView in the scene.
			GameObject fieldObject = GameObject.Find("starsField");
			field = fieldObject.GetComponent<StarsFieldView>();
	        
	        flickTime = Random.Range(.5f,3f);
	    	nextFlick = Time.time+flickTime;
	    }
		
	    void FixedUpdate(){
	        if(field!=null && field.state==StarsFieldView.State.ON && Time.time>nextFlick){
	            GetComponent<Renderer>().enabled=!GetComponent<Renderer>().enabled;
	            nextFlick = Time.time+flickTime;
	        }
	    }
		
	}
}
