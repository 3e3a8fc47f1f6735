/*
 * Drives a draggable boat. A press starts the payoff and removes the hint sprites; a release
 * spawns smoke and requests a horn sound. Start finds the six passenger children, loads prefabs,
 * and reads the water height from the foreground0 collider. OnEnable and OnDisable attach and
 * detach the Draggable's DOWN and RELEASE handlers. After a release, FixedUpdate waits for the
 * boat to fall and then rise again, and at that moment makes every passenger jump.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using GameSignals;

namespace com.eltetro
{
	public class BoatView : View
	{
		float minY;

		BoxCollider myBoxCollider;
		GameObject water;
		float waterLevel;

		Draggable draggable;
		bool dragStart;

		//Passengers
		Transform lildudes;
		Transform bird0;
		Transform bird1;
		Transform pinkgirl;
		Transform skipper;
		Transform eggman;

		bool isImpactOn;
		bool isBoatReleased;

		List<Transform> characters;

		GameObject smokePrefab;

		bool isHornSoundOn;

		GameObject hintTop;
		GameObject hintBottom;

		public BoatView ()
		{
		}

		internal void init() {
		}

		protected override void Start(){
			lildudes = this.transform.Find("lildudes");
			bird0 = this.transform.Find("bird0");
			bird1 = this.transform.Find("bird1");
			pinkgirl = this.transform.Find("pinkgirl");
			skipper = this.transform.Find("skipper");
			eggman = this.transform.Find("eggman");
			characters = new List<Transform>();
			characters.Add( lildudes );
			characters.Add( bird0 );
			characters.Add( bird1 );
			characters.Add( pinkgirl );
			characters.Add( skipper );
			characters.Add( eggman );

			smokePrefab = Resources.Load("payoffs/prefab/boat/smoke",typeof(GameObject)) as GameObject;

			water = GameObject.Find("foreground0");
			if ( water != null ) {
				myBoxCollider = water.GetComponent<Collider>() as BoxCollider;
				// Transforming the collider's local extents into world space gives a corner point,
				// and its y is used as the water surface height. FixedUpdate refreshes it because
				// the water can move.
				waterLevel = water.transform.TransformPoint(myBoxCollider.extents).y;
			}

			GameObject hintPrefab = Resources.Load("payoffs/prefab/boat/hint",typeof(GameObject)) as GameObject;
			hintTop = Instantiate(hintPrefab) as GameObject;
			hintTop.transform.parent = transform;
			// The top hint sits 1000 units above the boat and slightly nearer the camera.
			hintTop.transform.position = new Vector3( transform.position.x, transform.position.y + 1000, transform.position.z-2 ); 

			hintBottom = Instantiate(hintPrefab) as GameObject;
			hintBottom.transform.parent = transform;
			// The negative y scale mirrors the bottom hint vertically relative to the top one.
			hintBottom.transform.localScale = new Vector3( hintBottom.transform.localScale.x, hintBottom.transform.localScale.y*-1, hintBottom.transform.localScale.z ); 
			hintBottom.transform.localPosition = new Vector3( 0, -800, -111 );

			// The hints are removed after 10 seconds, or earlier on the first press.
			Invoke("RemoveHint",10f);

		}

		void RemoveHint(){
			Destroy(hintTop);
			Destroy(hintBottom);
		}

		void OnEnable() {
			// The Draggable is fetched again and given the board camera's input manager before
			// subscribing. OnDisable mirrors this so that enable cycles don't stack listeners.
			draggable = GetComponent<Draggable>();
			draggable.inputManager = GameBoardCamera.mainInputManager;
			draggable.dispatcher.AddListener(InputEvent.DOWN,OnDown);
			draggable.dispatcher.AddListener(InputEvent.RELEASE,OnRelease);
		}

		void OnDisable() {
			draggable = GetComponent<Draggable>();
			draggable.inputManager = GameBoardCamera.mainInputManager;
			draggable.dispatcher.RemoveListener(InputEvent.DOWN,OnDown);
			draggable.dispatcher.RemoveListener(InputEvent.RELEASE,OnRelease);
		}


		void FixedUpdate(){
			if ( water != null ) {
				waterLevel = water.transform.TransformPoint(myBoxCollider.extents).y;
			}
			
			if ( dragStart == true ) {
				Vector3 pos = transform.position;

				// Compares the boat's bottom edge (its centre minus half the renderer height) with
				// 600 below the water. Example: water at 0 and a 400-high boat centred at -450
				// gives -650, which is below -600, so the Draggable is disabled and re-enabled.
				if ( (pos.y - GetComponent<Renderer>().bounds.size.y/2) < waterLevel-600 ) {
					draggable.enabled = false;
					draggable.enabled = true;
				}
			}

			if ( isBoatReleased ) {
				Vector3 vel = GetComponent<Rigidbody>().velocity;

				// After a release, the first downward velocity arms the impact stage.
				if ( vel.y < 0 ) {
					isImpactOn = true;
				}

			}

			if ( isImpactOn ) {
				// Once armed, the first upward velocity (the bounce) clears both flags. Each
				// passenger child must carry a BoatCharacterView, and each jumps with 1 or 2,
				// since the integer Random.Range excludes 3.
				if ( GetComponent<Rigidbody>().velocity.y > 0 ) {
					isBoatReleased = false;
					isImpactOn = false;
					for( int i=0; i<characters.Count; i++ ) {
						BoatCharacterView c = characters[i].GetComponent<BoatCharacterView>();
						c.Jump(UnityEngine.Random.Range(1,3));
					}
				}
			}
		}

		private void OnDown(IEvent evt) {
			dragStart = true;

			RemoveHint();

			// Sent on every press, with this view as the payload.
			GameScene.BOARD.contextDispatcher.Dispatch(BoatPayoffEvent.START,this);
		}

		private void OnRelease(IEvent evt) {

			dragStart = false;
			isBoatReleased = true;

			GameObject smoke = Instantiate(smokePrefab) as GameObject;
			// Two smoke puffs spawn on every release: one above the boat and one 500 units to the
			// right, each 700..849 units up.
			smoke.transform.position = new Vector3(transform.position.x,transform.position.y+UnityEngine.Random.Range(700,850),transform.position.z);

			smoke = Instantiate(smokePrefab) as GameObject;
			smoke.transform.position = new Vector3(transform.position.x+500,transform.position.y+UnityEngine.Random.Range(700,850),transform.position.z);

			// The callback clears isHornSoundOn, so together with the check below a new horn is
			// requested only after the previous request's callback has fired.
			SoundEventData data = new SoundEventData("boatshiphorn", () => { this.AudioCallback(); }, -1, "SoundFX" );

			if ( isHornSoundOn  == false ) {
				isHornSoundOn = true;
				GameScene.MAIN.contextDispatcher.Dispatch( SoundEvent.PLAY, data );
			}


		}

		void AudioCallback() {
			isHornSoundOn = false;
		}

	}
}
