/*
 * On first access, finds the core.uiCamera object by name and caches its Camera in a static field;
 * ui returns the same camera.
 */
using UnityEngine;

namespace com.eltetro {
    public class CoreCamera {
        public void OnDestroy() {
           _uiCamera = null;
        }

        private static Camera _uiCamera;
        
        public static Camera uiCamera {
            get {
                // Unity's overloaded null check also treats a destroyed camera as null, so the
                // lookup reruns after the camera is destroyed.
                if( _uiCamera == null ) {
                    _uiCamera = GameObject.Find( "core.uiCamera" ).GetComponent<Camera>();
                }
                return _uiCamera;
            }
        }
        
        public static Camera ui {
            get {
                return uiCamera;
            }
        }
    }
}
