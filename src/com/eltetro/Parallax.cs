/*
 * Eases this object toward its start position plus a scaled copy of how far the camera has moved
 * from AquariumSpaw.instance.OriginalCameraPos, giving a parallax layer. Either axis can be
 * frozen. The camera is the one on the InputManager's object, found once in Start, so
 * AquariumSpaw.instance and an InputManager with a Camera must exist by then.
 */
using UnityEngine;

namespace com.eltetro
{
    public class Parallax : MonoBehaviour
    {
        private Transform t;
        private Transform camT;
        private InputManager _inputManager;
        private Vector3 smoothDump;
        private Vector3 originalPos;
        private Vector3 originalCamPos;

        public float speed = 1f;
        public float offsetMultiplier = 0.1f;
        public bool moveVertical = true;
        public bool moveHorizontal = true;

        void Start()
        {
            t = transform;
            originalPos = transform.position;
            _inputManager = FindObjectOfType(typeof(InputManager)) as InputManager;
            originalCamPos = AquariumSpaw.instance.OriginalCameraPos;
            camT = _inputManager.GetComponent<Camera>().transform;
        }

        Vector3 GetOffset()
        {
            // Example: if the camera is 200 units right of its original spot, the default
            // multiplier of 0.1 targets 20 units right of originalPos.
            Vector3 offset = camT.position - originalCamPos;
            offset *= offsetMultiplier;

            if (!moveVertical)
            {
                offset.y = 0f;
            }

            if (!moveHorizontal)
            {
                offset.x = 0f;
            }

            // Z also shifts with camera Z; only x and y can be frozen.
            return offset + originalPos;
        }

        void Update()
        {
            // speed is SmoothDamp's smooth time, so larger values follow more slowly; smoothDump
            // carries the damping velocity between frames.
            t.position = Vector3.SmoothDamp(t.position, GetOffset(), ref smoothDump, speed);
        }
    }
}
