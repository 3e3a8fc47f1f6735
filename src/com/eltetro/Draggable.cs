/*
 * Lets the pointer drag an object. On input down it subscribes UpdatePosition to the
 * InputManager's per-update event and records the gap between object and pointer. Each update
 * moves the object to the pointer's world point plus that gap, limited by the optional up-lock and
 * x bounds. Release or disable unsubscribes it, and isActive makes sure each subscribe is matched
 * by exactly one unsubscribe.
 */
using UnityEngine;

namespace com.eltetro
{
    public class Draggable : InputDetectable
    {
        [SerializeField]
        protected InputManager _inputManager;
        /// <summary>
        /// True while UpdatePosition is subscribed to inputManager.OnInputUpdate.
        /// </summary>
        protected bool isActive;
        /// <summary>
        /// Object position minus pointer world position at press, so the object keeps the point
        /// where it was grabbed instead of jumping its pivot to the pointer.
        /// </summary>
        protected Vector3 offset = Vector3.zero;

        public bool dragEnabled = true;

        /// <summary>
        /// Position at Start, used as the highest y when lockUpDrag is set.
        /// </summary>
        protected Vector3 initPos;
        public bool lockUpDrag;

        //bounds property sets the left bound that dragging stops at
        public float leftBound;
        /// <summary>
        /// A bound of 0 means no bound, so an x limit of exactly 0 cannot be set; leftBound -3 with
        /// rightBound 0 limits x only from below.
        /// </summary>
        public float rightBound;
        protected virtual void Start()
        {
            initPos = transform.position;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Disabling in the middle of a drag removes the handler here, so it does not stay
            // attached to the InputManager.
            if (isActive)
            {
                if (inputManager != null)
                {
                    inputManager.OnInputUpdate -= UpdatePosition;
                }
                isActive = false;
            }
        }

        protected virtual void UpdatePosition()
        {
			// With dragging off the object stays put, but the handler stays subscribed until
			// release.
			if(!dragEnabled)return;
            Vector3 newPosition = CalculateNewPosition();
            
            //prevent dragging upwards, when enabled
            if (lockUpDrag)
            {
                if (newPosition.y > initPos.y)
                {
                    newPosition = new Vector3(newPosition.x, initPos.y, transform.position.z);
                }
            }

            //if nonzero, lower bound is enforced
            if (leftBound != 0f)
            {
                // For example, leftBound -3 and a computed x of -5 give x = -3.
                if (newPosition.x < leftBound)
                {
                    newPosition = new Vector3(leftBound, newPosition.y, newPosition.z);
                }
            }

            //if nonzero, upper bound is enforced
            if (rightBound != 0f)
            {
                if (newPosition.x > rightBound)
                {
                    newPosition = new Vector3(rightBound, newPosition.y, newPosition.z);
                }
            }

            transform.position = newPosition;
        }

        protected virtual Vector3 CalculateNewPosition()
        {
            Vector2 touchPos = Touch.position;
            // The depth passed is the z distance from camera to object, so the screen point is
            // turned into a world point on the object's z plane.
            Vector3 result = inputManager.inputCamera.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, transform.position.z - inputManager.inputCamera.transform.position.z));
            result.z = transform.position.z;
            result = result + offset;
            return result;
        }

        protected override void OnInputDown()
        {
            base.OnInputDown();
            if (!isActive)
            {
                inputManager.OnInputUpdate += UpdatePosition;
            }
            isActive = true;
            // Offset is cleared first so CalculateNewPosition returns the raw pointer point:
            // object at (2,1) and pointer at (1.5,1) give an offset of (0.5,0), which later
            // updates keep.
            offset = Vector3.zero;
            Vector3 pos = CalculateNewPosition();
            offset = transform.position - pos;
        }

        protected override void OnInputRelease()
        {
            base.OnInputRelease();
            if (isActive)
            {
                inputManager.OnInputUpdate -= UpdatePosition;
            }
            isActive = false;
        }

        public InputManager inputManager
        {
            get { return _inputManager; }
            set { _inputManager = value; }
        }
    }
}
