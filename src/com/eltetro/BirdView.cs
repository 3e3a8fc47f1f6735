/*
 * Flies a bird across the board in a zigzag and destroys it once it passes the board camera's
 * visible width. Start picks random speeds and caches the camera extents, and Update uses them
 * every frame, so speeds are in units per rendered frame.
 */
using System;
using UnityEngine;
using strange.extensions.mediation.impl;
using GameSignals;

namespace com.eltetro
{
	public class BirdView : View
	{
		public float speedX;
		public float speedY;
		public float targetY;

		Vector3 initPos;
		float fullOrthoHeight;
		float fullOrthoWidth;
		int dir = 1;

		Camera boardMainCamera;

		public BirdView ()
		{
		}

		protected override void Start(){
			boardMainCamera = GameBoardCamera.main;

			initPos = transform.position;

			// random speed X
			speedX = UnityEngine.Random.Range(5,50);
			// These use the integer overload of Random.Range, which excludes the max: speedX is
			// 5..49 and the vertical range targetY is 100..199.
			targetY = UnityEngine.Random.Range(100,200);
			speedY = 5f;

			// orthographicSize is half the visible height, so doubling it gives the full height,
			// and the aspect ratio turns that into a width.
			fullOrthoHeight = boardMainCamera.orthographicSize * 2f;
			fullOrthoWidth = fullOrthoHeight * boardMainCamera.aspect;
		}

		// Update is called once per frame
		void Update () {
			Vector3 pos = transform.position;
			// The check runs before the move. With speedY 5 and targetY 100, the bird reaches 105
			// after 21 steps, flips, and steps back to 100, so it swings between about plus and
			// minus targetY around its start height.
			if (Mathf.Abs( pos.y - initPos.y ) > targetY) {
				dir *= -1;
			}

			transform.position = new Vector3(transform.position.x + speedX, transform.position.y + (speedY * dir), transform.position.z );

			if ( transform.position.x > fullOrthoWidth)	{
				// Destroys the whole GameObject, not just this component.
				Destroy(this.gameObject);
			}
		}

		void OnCollisionEnter(Collision collision){
		}
	}


}
