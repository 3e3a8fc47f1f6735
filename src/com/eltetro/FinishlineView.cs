/*
 * Moves a finish line left in step with the board scroll. initWithVelocity gives its starting
 * velocity, each VELOCITY_CHANGED event from the board context replaces it, and every physics step
 * subtracts it from the position.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using GameSignals;

namespace com.eltetro
{
	public class FinishlineView : View
	{
		IEventDispatcher dispatcher;
		Vector3 velocity = new Vector3(0,0,0);

		public FinishlineView ()
		{
		}

		internal void init() {
		}

		protected override void Start() {
			// OnEnable runs before Start and has already set this same dispatcher.
			dispatcher = GameScene.BOARD.contextDispatcher;
		}

		void OnEnable() {
			dispatcher = GameScene.BOARD.contextDispatcher;
			dispatcher.AddListener(BoatPayoffEvent.VELOCITY_CHANGED, onVelocityChanged);
		}

		void OnDisable() {
			dispatcher = GameScene.BOARD.contextDispatcher;
			dispatcher.RemoveListener(BoatPayoffEvent.VELOCITY_CHANGED, onVelocityChanged);
		}

		public void initWithVelocity(Vector3 vel){
			velocity = vel;
		}

		void FixedUpdate(){
			// Positive x moves it left; while the velocity is zero, it stays put.
			transform.position -= velocity;
		}

		public void onVelocityChanged(IEvent evt) {
			PayoffEventData data = evt.data as PayoffEventData;
			// Overwrites whatever initWithVelocity set.
			velocity = data.velocityValue;
		}

		void OnTriggerEnter( Collider other ) {
		}
	}
}
