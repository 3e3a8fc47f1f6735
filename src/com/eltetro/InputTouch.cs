/*
 * Immutable touch sample holding phase, finger id, position, position delta and time delta. It can
 * be built from explicit values or copied from a Unity Touch. The properties have private setters,
 * so values are fixed at construction.
 */
using UnityEngine;

namespace com.eltetro
{
	public struct InputTouch
	{
		public const int MOUSE_POINTER_FINGER_ID = 9999;

		public InputTouch(TouchPhase phase, int fingerId, Vector2 position, Vector2 deltaPosition, float deltaTime)
		{
			this.phase = phase;
			this.fingerId = fingerId;
			this.position = position;
			this.deltaPosition = deltaPosition;
			this.deltaTime = deltaTime;
		}

		public InputTouch(Touch touch)
		{
			this.phase = touch.phase;
			this.fingerId = touch.fingerId;
			this.position = touch.position;
			this.deltaPosition = touch.deltaPosition;
			this.deltaTime = touch.deltaTime;
		}


		public TouchPhase phase
		{
			get;
			private set;
		}

		public int fingerId
		{
			get;
			private set;
		}

		public Vector2 position
		{
			get;
			private set;
		}

		public Vector2 deltaPosition
		{
			get;
			private set;
		}

		public float deltaTime
		{
			get;
			private set;
		}

		public override string ToString()
		{
			// Writes the fields comma-separated in the order phase, fingerId, position,
			// deltaPosition, deltaTime. The vectors use their own ToString, which contains commas
			// too.
			return this.phase.ToString () + "," + this.fingerId + "," + this.position + "," + this.deltaPosition + "," + this.deltaTime;
		}
	}
}
