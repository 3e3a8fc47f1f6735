/*
 * Measures the speed of a single-finger swipe and reports it through OnSwipe when the finger
 * lifts. Each Update looks only at the first touch: a new press clears the buffer, and each
 * movement frame stores its travel and duration, keeping only the last 10. When the touch ends or
 * is cancelled, the stored distances and times are summed into a speed.
 */
using System;
using System.Collections.Generic;
using Assets.Blacksmith;
using com.eltetro;
using UnityEngine;

namespace Assets.scripts.game.view.fishtray
{
    public class SwipeDetect : MonoBehaviour
    {
        private struct DistanceTime
        {
            public float Distance;
            public float Time;
        }

        /// <summary>
        /// Starts with an empty handler, so OnSwipe can be invoked without a null check.
        /// </summary>
        public event Action<float> OnSwipe = speed => {};


        private const int BufferSize = 10;
        private readonly List<DistanceTime> _buffer = new List<DistanceTime>();

        public void Update()
        {
            if (Input.touchCount < 1)
            {
                return;
            }
            var finger = Input.GetTouch(0);

            if (finger.phase == TouchPhase.Began)
            {
                _buffer.Clear();
            }

            if (finger.phase == TouchPhase.Moved)
            {
                // When the 11th sample arrives the oldest is dropped, so the speed reflects only
                // the end of the swipe.
                _buffer.Add(new DistanceTime {Distance = finger.deltaPosition.magnitude, Time = finger.deltaTime});
                if (_buffer.Count > BufferSize)
                {
                    _buffer.RemoveAt(0);
                }
            }

            if (finger.phase == TouchPhase.Ended || finger.phase == TouchPhase.Canceled)
            {
                float totalDis = 0, totalTime = 0;
                foreach (var distanceTime in _buffer)
                {
                    totalDis += distanceTime.Distance;
                    totalTime += distanceTime.Time;
                }
                if (!RetinaUtil.IsHD())
                {
                    totalDis *= 2;
                }
                // Time is floored at 0.1 s to avoid dividing by zero; e.g. a total of 300 over
                // 0.05 s reports 3000 rather than 6000, and an empty buffer reports 0.
                var speed = totalDis/Mathf.Max(0.1f, totalTime);
                OnSwipe(speed);
            }
        }
    }
}
