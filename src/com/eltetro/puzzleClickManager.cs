using UnityEngine;

namespace com.eltetro
{
	/// <summary>
	/// Drags a piece with the touch that went down on it, keeping the grab offset, an optional
	/// upward lock and optional x limits.
	/// </summary>
	public class puzzleClickManager : InputDetectable
	{
		[SerializeField]
		protected InputManager _inputManager;
		protected bool isActive;
		protected Vector3 initPos;
		protected Vector3 offset = Vector3.zero;

		public bool dragEnabled = true;
		public bool lockUpDrag = false;

		public float leftBound = 0;
		public float rightBound = 0;

		public puzzleClickManager ()
		{
		}

		/// <summary>
		/// Use this for initialization
		/// </summary>
		virtual protected void Start ()
		{
			initPos = transform.position;
		}

		/// <summary>
		/// On destroy or on disable, unregister the input if we're still dragging
		/// </summary>
		protected override void OnDisable ()
		{
			base.OnDisable ();

			// Without this the input manager would keep calling UpdatePosition on a disabled
			// piece.
			if (isActive && _inputManager != null) {
				// Unregister from the input manager.
				_inputManager.OnInputUpdate -= UpdatePosition;

				isActive = false;
			}
		}

		/// <summary>
		/// Update the item's position
		/// </summary>
		virtual protected void UpdatePosition() {
			if (!dragEnabled)
				return;

			// We calculate the new position
			Vector3 newPos = CalculateNewPosition();

			// We prevent the object from going up
			if (lockUpDrag && newPos.y > initPos.y) newPos = new Vector3(newPos.x, initPos.y, transform.position.z);

			// A bound of 0 means no limit on that side, so a piece can't be clamped at exactly x =
			// 0.
			if (leftBound != 0 && newPos.x < leftBound) newPos = new Vector3(leftBound, newPos.y, newPos.z);
			if (rightBound != 0 && newPos.x > rightBound) newPos = new Vector3(rightBound, newPos.y, newPos.z);
				
			transform.position = newPos;
		}

		/// <summary>
		/// Calculate a new position based on the input
		/// </summary>
		virtual protected Vector3 CalculateNewPosition()
		{
			Vector2 position = Touch.position;

			// Depth is the camera-to-piece distance, so the touch lands on the piece's own plane.
			Vector3 screenToWorld = inputManager.inputCamera.ScreenToWorldPoint(
				new Vector3 (position.x, position.y, transform.position.z - inputManager.inputCamera.transform.position.z));
			screenToWorld.z = transform.position.z;

			screenToWorld += offset;

			return screenToWorld;
		}

		/// <summary>
		/// When touch is down, we start watching for drag
		/// </summary>
		override protected void OnInputDown()
		{
			base.OnInputDown();

			Debug.Log ("FUCK MY LIFE IN Puzzle View");

			// If the puzzle piece was not active, start watching the event for dragging
			if (!isActive) {
				// Subscribe only once; a second down while active would otherwise register twice.
				inputManager.OnInputUpdate += UpdatePosition;
			}

			isActive = true;

			// We figure out the offset needed for when we drag
			offset = Vector3.zero;
			// Offset is zeroed first so this returns the raw touch point; keeping the difference
			// stops the piece jumping to the finger.
			Vector3 position = CalculateNewPosition();

			offset = transform.position - position;
		}

		/// <summary>
		/// When the touch is released, stop watching for update
		/// </summary>
		override protected void OnInputRelease() 
		{
			base.OnInputRelease();

			// Unregister from the input manager.
			if (isActive) {
				inputManager.OnInputUpdate -= UpdatePosition;
			}

			isActive = false;
		}

		public InputManager inputManager
		{
			get
			{
				return _inputManager;
			}
			set
			{
				_inputManager = value;
			}
		}

	}
}
