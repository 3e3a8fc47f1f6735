/*
 * Scrolls a cloud left at the board's shared velocity and wraps it back past the right edge, so it
 * loops across the view. Start caches the visible width from the board camera and finds the rain
 * particles. VELOCITY_CHANGED events replace the default drift of 0.5 per step.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using GameSignals;

namespace com.eltetro
{
	public class CloudView : View
	{
		float fullOrthoHeight;
		float fullOrthoWidth;
		Camera gameMainCamera;

		IEventDispatcher dispatcher;
		ParticleSystem particles;
		Vector3 velocity = new Vector3(0.5f,0,0);

		float rainStart;

		public CloudView ()
		{
		}

		internal void init() {
		}

		protected override void Start() {
			rainStart = 0;

			gameMainCamera = GameBoardCamera.main;
			fullOrthoHeight = gameMainCamera.orthographicSize * 2f;
			fullOrthoWidth = fullOrthoHeight * gameMainCamera.aspect;
			Transform particlesBody = transform.Find("rain");
			particles = particlesBody.GetComponent<ParticleSystem>();
		}

		void OnEnable() {
			dispatcher = GameScene.BOARD.contextDispatcher;
			dispatcher.AddListener(BoatPayoffEvent.VELOCITY_CHANGED, onVelocityChanged);
		}

		void OnDisable() {
			dispatcher = GameScene.BOARD.contextDispatcher;
			dispatcher.RemoveListener(BoatPayoffEvent.VELOCITY_CHANGED, onVelocityChanged);
		}

		void FixedUpdate(){
			// The cloud moves in world space, but the wrap below tests localPosition, so the 0
			// threshold is relative to the parent.
			transform.position -= velocity;

			Vector3 pos = transform.localPosition;
			if ( pos.x < 0 ) {
				// Example: orthographicSize 1000 and aspect 1.5 give a width of 3000, so a cloud
				// 400 wide reappears at local x 3400.
				transform.localPosition = new Vector3( fullOrthoWidth + GetComponent<Renderer>().bounds.size.x, transform.localPosition.y, transform.localPosition.z );

			}

			// rainStart 0 means no rain timer is running. Once it is set, emission stops 10
			// seconds later and the timer resets to 0.
			if ( rainStart > 0  ) {
				if (Time.time > rainStart + 10) {
					particles.enableEmission = false;
					rainStart = 0;
				}
			}
		}

		void OnTriggerEnter( Collider other ) {
		}

		public void onVelocityChanged(IEvent evt) {
			PayoffEventData data = evt.data as PayoffEventData;
			velocity = data.velocityValue;
		}

	}
}
