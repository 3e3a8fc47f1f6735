/*
 * Moves a bubble left with the board's shared scroll velocity while it bobs up and down, and
 * reports to the board context when it is popped or leaves the left edge. Its velocity comes from
 * initWithVelocity and is replaced on each VELOCITY_CHANGED event. On a trigger contact it removes
 * its bubbleObject child, dispatches BUBBLE_POPPED, starts the stars particles, and destroys
 * itself 1.5 seconds later, unless dontDelete is set.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using GameSignals;

namespace com.eltetro
{
	public class BubbleView : View
	{
		IEventDispatcher dispatcher;
		Vector3 velocity = new Vector3(0,0,0);

		int dir = 1;
		ParticleSystem starsSystem;
		Vector3 initPos;

		float fullOrthoHeight;
		float fullOrthoWidth;

		Camera gameUiBgCamera;
		Camera gameMainCamera;

		public bool dontDelete;

		public BubbleView ()
		{
		}

		internal void init() {
		}

		protected override void Start() {
			initPos = transform.position;

			Transform starParticle = transform.Find("stars");
			starsSystem = starParticle.GetComponent<ParticleSystem>();
			starsSystem.enableEmission = false;
		}

		void OnEnable() {
			// OnEnable runs before Start, so the dispatcher is set before FixedUpdate needs it.
			dispatcher = GameScene.BOARD.contextDispatcher;
			dispatcher.AddListener(BoatPayoffEvent.VELOCITY_CHANGED, onVelocityChanged);
		}

		void OnDisable() {
			dispatcher = GameScene.BOARD.contextDispatcher;
			dispatcher.RemoveListener(BoatPayoffEvent.VELOCITY_CHANGED, onVelocityChanged);
		}

		public void initWithVelocity(Vector3 vel){
			// The extra 0.2 on y gives the bubble a bob even when the scroll velocity is flat.
			velocity = new Vector3(vel.x,vel.y+0.2f,vel.z);
		}

		void FixedUpdate(){
			// The velocity is subtracted, so a positive x moves the bubble left. Only y is scaled
			// by dir, so only the vertical motion reverses.
			transform.position -= new Vector3(velocity.x,velocity.y*dir,velocity.z);

			Vector3 pos = transform.position;
			// Fixed 200-unit swing around the start height. At a vertical speed of 0.2, it flips
			// after about 1000 steps.
			if ( Mathf.Abs( pos.y - initPos.y ) > 200 ) {
				dir *= -1;
			}

			// This test runs every physics step, so BUBBLE_MISSED is dispatched again on each step
			// while x stays below 0.
			if ( transform.position.x < 0 ) {
				PayoffEventData data = new PayoffEventData();
				data.view = this;
				dispatcher.Dispatch( BoatPayoffEvent.BUBBLE_MISSED, data );
			}
		}

		void OnTriggerEnter( Collider other ) {

			if (!dontDelete) {

				Transform body = transform.Find("bubbleObject");

				// Once the child is gone, later triggers find nothing, so no further BUBBLE_POPPED
				// is sent.
				if ( body != null ) {

					Destroy(body.gameObject);
					PayoffEventData data = new PayoffEventData();
					data.view = this;
					dispatcher.Dispatch( BoatPayoffEvent.BUBBLE_POPPED, data );

					starsSystem.enableEmission = true;
					Invoke("DestroyWithDelay",1.5f);
				}
			}
		}

		void DestroyWithDelay(){
			Destroy(gameObject);
		}

		public void onVelocityChanged(IEvent evt) {
			PayoffEventData data = evt.data as PayoffEventData;
			// Expects a PayoffEventData payload. Its velocity replaces the current one as-is,
			// without the 0.2 that initWithVelocity adds.
			velocity = data.velocityValue;
		}
	}
}
