/*
 * Scrolls an island left at the board's shared velocity. initWithVelocity sets the starting value,
 * each VELOCITY_CHANGED event from the board context replaces it, and every physics step subtracts
 * it from the position.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using GameSignals;

namespace com.eltetro
{
	public class IslandView : View
	{
		IEventDispatcher dispatcher;

		float fullOrthoHeight;
		float fullOrthoWidth;

		Camera gameUiBgCamera;
		Camera gameMainCamera;

		Vector3 velocity = new Vector3(0,0,0);

		public IslandView ()
		{
		}

		internal void init() {
		}

		protected override void Start() {
			dispatcher = GameScene.BOARD.contextDispatcher;
			dispatcher.AddListener(BoatPayoffEvent.VELOCITY_CHANGED, onVelocityChanged);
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
			// Subtracting moves the island left for a positive x. With zero velocity it stays put
			// until a value arrives.
			transform.position -= velocity;
		}

		public void onVelocityChanged(IEvent evt) {
			PayoffEventData data = evt.data as PayoffEventData;
			// Expects a PayoffEventData payload; its velocity replaces the current one outright.
			velocity = data.velocityValue;
		}

		void OnTriggerEnter( Collider other ) {
		}
	}
}
