/*
 * Resizes an object once on Start so its rendered bounds become pixelWidth × pixelHeight world
 * units, with optional flips and a Y/Z axis swap. If a "container" child exists, its measured
 * children are re-centered under the object's position, shifted by the nudge values. Their
 * combined XY extent then replaces the object's own bounds as the size to scale from.
 */
using UnityEngine;

namespace com.eltetro
{
    public class ResizePrefab : MonoBehaviour
    {
        public bool swapYandZ = true;
        public float pixelWidth;
        public float pixelHeight;
        public bool flipX;
        public bool flipY;
        public bool flipZ;

        public float nudgeX;
        public float nudgeY;
        public float nudgeZ;

        private float camScale;
        /// <summary>
        /// Infinite starting extremes let the first measured child's bounds set each edge.
        /// </summary>
        private float left = Mathf.Infinity;
        private float bottom = Mathf.Infinity;
        private float right = -Mathf.Infinity;
        private float top = -Mathf.Infinity;

        void Start()
        {
            // Scale is reset before reading bounds so the measured size is unscaled; a Renderer on
            // this object is required.
            transform.localScale = new Vector3(1,1,1);
            Bounds bounds = GetComponent<Renderer>().bounds;

            var childContainer = transform.Find("container");
            if (childContainer != null){
                Vector3 sum = new Vector3(0f, 0f, 0f);
                float childCount = 0f;
                foreach (Transform child in childContainer)
                {
                    // Children named "unmeasured" are left out of the extent used for centering
                    // and sizing.
                    if (child.name != "unmeasured") {
                        sum += child.position;
                        childCount += 1f;

                        left = Mathf.Min(left, child.gameObject.GetComponent<Renderer>().bounds.min.x);
                        bottom = Mathf.Min(bottom, child.gameObject.GetComponent<Renderer>().bounds.min.y);

                        right = Mathf.Max(right, child.gameObject.GetComponent<Renderer>().bounds.max.x);
                        top = Mathf.Max(top, child.gameObject.GetComponent<Renderer>().bounds.max.y);
                    }

                }
                // Midpoints of the extent: left −2 and right 4 give xCenter 1.
                var xCenter = left + (right - left) / 2f;
                var yCenter = top + (bottom - top) / 2f;

                // Moving the container by this offset puts the children's center at the object's
                // position.
                var xShift = transform.position.x - xCenter;
                var yShift = transform.position.y - yCenter;

                childContainer.position = new Vector3(
                    childContainer.position.x + xShift + nudgeX,
                    childContainer.position.y + yShift + nudgeY,
                    childContainer.position.z + nudgeZ
                );

                if (transform.childCount > 0) {
                    // Depth is fixed at 1 so the Z division below stays finite.
                    bounds.size = new Vector3(right - left, top - bottom, 1f);
                }
            }

            Vector3 size = bounds.size;
            float desiredHeight = Camera.main.orthographicSize * 2;
            float desiredWidth = desiredHeight * Camera.main.aspect;
            // desiredWidth × targetWidth simplifies to pixelWidth, so the target box is pixelWidth
            // × pixelHeight world units whatever the camera; pixelWidth 4 over a size.x of 2 gives
            // an X scale of 2.
            float targetWidth = pixelWidth / desiredWidth;
            float targetHeight = pixelHeight / desiredHeight;

            Vector3 desiredBoxSize = new Vector3( desiredWidth * targetWidth, desiredHeight * targetHeight, 1f);
            var xFlip = flipX ? -1 : 1;
            var yFlip = flipY ? -1 : 1;
            var zFlip = flipZ ? -1 : 1;
            // With the swap, height is scaled on local Z and Y keeps a unit scale, for objects
            // whose height runs along local Z.
            if (swapYandZ) {
                transform.localScale = new Vector3(xFlip * Mathf.Abs(desiredBoxSize.x) / size.x, zFlip * 1f, yFlip * Mathf.Abs(desiredBoxSize.y) / size.y);
            } else {
                transform.localScale = new Vector3(xFlip * Mathf.Abs(desiredBoxSize.x) / size.x, yFlip * Mathf.Abs(desiredBoxSize.y) / size.y, 1f * zFlip);
            }
        }

        void Update()
        {
        }
    }
}
