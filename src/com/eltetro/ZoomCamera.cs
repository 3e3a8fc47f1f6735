/*
 * Two-finger pinch zoom for an orthographic camera. Each frame, Update first refreshes or drops
 * the tracked touches. It then claims a first finger, and on a later frame a second. Once both are
 * held, it compares their distance with last frame's to change orthographicSize. The three Option
 * fields are shared state, with null meaning untracked. Awake tests the screen aspect ratio and
 * calls Destroy on the component.
 */
using UnityEngine;
using System.Linq;

namespace com.eltetro
{
    /// <summary>
    /// Boxes a value in a reference so null can mean absent even for structs such as Touch and
    /// float; implicit conversions wrap and unwrap it.
    /// </summary>
    class Option<T>
    {
        private T value;

        public T Value { get { return value; } }

        /// <summary>
        /// Unwrapping a null Option throws, so callers test against null before using the value.
        /// </summary>
        public static implicit operator T(Option<T> self)
        {
            return self.value;
        }

        public static implicit operator Option<T>(T aValue)
        {
            var inst = new Option<T>();
            inst.value = aValue;
            return inst;
        }
    }

    public class ZoomCamera : MonoBehaviour
    {
        private Option<Touch> firstTouch;
        private Option<Touch> secondTouch;
        private Option<float> distance;

        void Awake()
        {
            var valid = false;
            // For 1920x1080 the ratio is about 1.78, within 0.1 of 16:9, so valid stays false.
            var aspectRatio = (float)Screen.width / (float)Screen.height;
            const float allowedDelta = 0.1f;

            if (Mathf.Abs(aspectRatio - (3f / 2f)) < allowedDelta)
            {
                valid = false;
            }
            else if (Mathf.Abs(aspectRatio - (4f / 3f)) < allowedDelta)
            {
                valid = true;
            }
            else if (Mathf.Abs(aspectRatio - (16f / 9f)) < allowedDelta)
            {
                valid = false;
            }

            if (valid)
            {
                Destroy(this);
            }
			Destroy(this);
        }

        void Update()
        {
            // Runs first so stored touches carry this frame's positions and lifted fingers are
            // cleared before any assignment.
            CheckCanceledGesture();

            if (firstTouch == null)
            {
                AssignFirstFinger();
            }
            else if (secondTouch == null)
            {
                AssignSecondFinger();
            }
            else
            {
                var currDist = Vector2.Distance(firstTouch.Value.position, secondTouch.Value.position);
                // The first frame with both fingers only records a baseline, so the zoom never
                // jumps.
                if (distance != null)
                {
                    // Example: fingers move from 300 to 320 pixels apart, delta 20, so size 1300
                    // becomes 1280; spreading zooms in, and the result stays within 1100 to 1500.
                    var delta = currDist - distance; 
                    distance = currDist;

                    var size = GetComponent<Camera>().orthographicSize;
                    size -= delta;
					size = Mathf.Clamp(size, 1100, 1500);
					GetComponent<Camera>().orthographicSize = size;

                }
                else
                {
                    distance = currDist;
                }
            }
        }

        /// <summary>
        /// Touch is a struct copy, so each tracked touch is replaced by its current entry; a
        /// missing, ended or canceled finger is cleared along with distance.
        /// </summary>
        private void CheckCanceledGesture()
        {
            if (firstTouch != null)
            {
                var touchesWithSameId = Input.touches.Where(touch => touch.fingerId == firstTouch.Value.fingerId).ToList();
                if (touchesWithSameId.Count == 0)
                {
                    firstTouch = null;
                    distance = null;
                }
                else
                {
                    if (touchesWithSameId[0].phase == TouchPhase.Canceled ||
                        touchesWithSameId[0].phase == TouchPhase.Ended)
                    {
                        firstTouch = null;
                        distance = null;
                    }
                    else
                    {
                        firstTouch = touchesWithSameId[0];
                    }
                }
            }

            if (secondTouch != null)
            {
                var touchesWithSameId = Input.touches.Where(touch => touch.fingerId == secondTouch.Value.fingerId).ToList();
                if (touchesWithSameId.Count == 0)
                {
                    secondTouch = null;
                    distance = null;
                }
                else
                {
                    if (touchesWithSameId[0].phase == TouchPhase.Canceled || 
					    touchesWithSameId[0].phase == TouchPhase.Ended)
                    {
                        secondTouch = null;
                        distance = null;
                    }
                    else
                    {
                        secondTouch = touchesWithSameId[0];
                    }
                }
            }

            if (firstTouch == null &&
                secondTouch != null)
            {
                firstTouch = secondTouch;
                secondTouch = null;
            }
        }

        private void AssignFirstFinger()
        {
            if (Input.touches.Length > 0)
            {
                firstTouch = Input.touches[0];
            }
        }

        private void AssignSecondFinger()
        {
            if (Input.touches.Length > 1)
            {
                // The first finger has just been confirmed present, so with two or more touches
                // the filtered list has an entry at index 0.
                var availableTouches = Input.touches.Where(touch => touch.fingerId != firstTouch.Value.fingerId).ToList();
                secondTouch = availableTouches[0];
            }
        }
    }
}
