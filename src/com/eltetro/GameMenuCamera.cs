/*
 * Caches the menu's main camera and input manager, and measures the camera's visible world area.
 * On first access the main camera gets orthographic size half the landscape height, and its
 * tk2dCamera gets the landscape width and height as native and forced resolution. With no current
 * resolution, it is cached unsized. The input manager lookup is retried on each call until the
 * named object exists.
 */
using UnityEngine;

using com.eltetro;

namespace com.eltetro
{
	public static class GameMenuCamera
	{

		private static Camera _mainCamera;
		public static Camera mainCamera {
			get {
				if (_mainCamera == null) {
					_mainCamera = Camera.main;


					if (Resolution.currentResolution == null) {
						return _mainCamera;
					}


					
					float width = Resolution.currentResolution.getWidth (Orientation.LANDSCAPE);
					float height = Resolution.currentResolution.getHeight (Orientation.LANDSCAPE);

					_mainCamera.orthographicSize = height / 2.0f;

					// settings
					tk2dCamera mainTK2DCamera = _mainCamera.GetComponent<tk2dCamera> ();
					mainTK2DCamera.nativeResolutionWidth = (int)width;
					mainTK2DCamera.nativeResolutionHeight = (int)height;
					mainTK2DCamera.forceResolution = new Vector2 ((float)width, (float)height);



				
				}
				return _mainCamera;
			}
		}
		public static Camera main {
			get {
				return mainCamera;
			}
		}


		private static Vector2 _cameraWorldSize;
		/// <summary>
		/// Recomputed on every read from the viewport corners (0,0) and (1,1); the static field
		/// only keeps the last result. For an orthographic size of 384 at a 4:3 aspect, this gives
		/// 1024 by 768.
		/// </summary>
		public static Vector2 cameraOrthoWorldSize {
			get {
				Vector3 cameraMinBounds = main.ViewportToWorldPoint (new Vector3 (0, 0, 0));
				Vector3 cameraMaxBounds = main.ViewportToWorldPoint (new Vector3 (1, 1, 0));

				_cameraWorldSize = new Vector2 (
					cameraMaxBounds.x - cameraMinBounds.x,
					cameraMaxBounds.y - cameraMinBounds.y
				);


				return _cameraWorldSize;
			}
		}






		private static InputManager _mainInputManager;

		public static InputManager mainInputManager {
			get {
				if (_mainInputManager == null) {
					GameObject mainInputManagerGO = GameObject.Find ("menu.mainCamera.inputManager");
					if (mainInputManagerGO) {
						_mainInputManager = mainInputManagerGO.GetComponent<InputManager> ();
					}
				}
				return _mainInputManager;
			}
		}

	}
}
