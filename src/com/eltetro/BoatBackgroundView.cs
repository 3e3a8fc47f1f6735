/*
 * Slides a background up or down between a day height and a night height. Start snaps it to day
 * without a tween, and switchLight picks the opposite transition based on the tracked state.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using GameSignals;

namespace com.eltetro
{
	public class BoatBackgroundView : EventView
	{
		public enum State {
			DAY,
			NIGHT,

		};

		public State state;

		private	float nightY = -5775;
		private float  dayY = 500;

		public BoatBackgroundView ()
		{
		}

		internal void init() {
		}

		protected override void Start() {
			state = State.DAY;
			transform.position = new Vector3( transform.position.x, dayY, transform.position.z );
		}

		public void dayTransition(){
			state = State.DAY;

			// A GoKit tween to an absolute target: 10 seconds back to day, while going to night
			// takes 30.
			transform.positionTo(10f, new Vector3( transform.position.x, dayY, transform.position.z ), false);
		}

		public void nightTransition(){
			state = State.NIGHT;

			transform.positionTo(30f, new Vector3( transform.position.x, nightY, transform.position.z ), false);
		}

		public void switchLight(){
			// state changes when a transition starts, not when it ends, so calling this again
			// mid-tween turns the slide back the other way.
			if ( state == State.DAY ) {
				nightTransition();
			}else{
				dayTransition();
			}
		}

	}
}
