/*
 * Makes a passenger hop. Jump sets an upward speed; then each physics step moves the local
 * position by it and subtracts a fixed gravity, until the passenger drops below its rest height
 * and snaps back to it.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using GameSignals;

namespace com.eltetro
{
	public class BoatCharacterView : EventView
	{
		public Vector3 initPos;
		public float velY;

		private bool isJump;
		float dump = 0.005f;

		public BoatCharacterView ()
		{
		}

		internal void init() {
		}

		protected override void Start() {
			// The rest position is captured once, and every jump ends exactly here.
			initPos = transform.localPosition;
			isJump = false;
		}

		public void Jump( float value ) {
			velY = value;
			isJump = true;
		}

		void FixedUpdate(){
			if ( isJump ) {
				transform.localPosition += new Vector3( 0, velY, 0 );

				// Example: a jump value of 2 with dump 0.005 rises for 400 steps, then falls for
				// about as many.
				velY -= dump;

				if ( transform.localPosition.y < initPos.y ) {
					isJump = false;
					transform.localPosition = initPos;
				}
			}
		}

	}
}
