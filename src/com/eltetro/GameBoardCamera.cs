/*
 * Finds and caches the game board's four cameras and two input managers by scene object name, on
 * first access. Each camera getter sets orthographic size to half the landscape height. The two UI
 * cameras also push the landscape width and height into their tk2dCamera's native and forced
 * resolution. If Resolution.currentResolution is null at first access, the camera is cached
 * unsized and stays that way until Clear empties the cache. Clear nulls every reference, so the
 * next access repeats the lookup and sizing.
 */
using UnityEngine;

using com.eltetro;

namespace com.eltetro
{
	public static class GameBoardCamera
	{
		/// <summary>
		/// Only drops references. A destroyed Unity object also compares equal to null, so the
		/// getters re-find objects after their scene is unloaded even without this call.
		/// </summary>
		public static void Clear(){
			_uiFgCamera = null;
			_mainCamera = null;
			_uiBgCamera = null;
			_mainBgCamera = null;

			_uiFgInputManager = null;
			_mainInputManager = null;


		}

		private static Camera _uiFgCamera;

		public static Camera uiFgCamera {
			get {
				if (_uiFgCamera == null) {
					// GameObject.Find returns null when no active object has this name, and
					// GetComponent would then throw. A camera getter is usable only while the
					// board scene is loaded.
					_uiFgCamera = GameObject.Find ("board.uiFgCamera").GetComponent<Camera> ();



					// Returning here leaves the camera cached but unsized. Later calls skip this
					// whole block because the cache is no longer null.
					if (Resolution.currentResolution == null) {
						return _uiFgCamera;
					}



					float width = Resolution.currentResolution.getWidth (Orientation.LANDSCAPE);
					float height = Resolution.currentResolution.getHeight (Orientation.LANDSCAPE);

					// Orthographic size is half the visible height in world units. A height of 768
					// gives a size of 384, so one world unit matches one native pixel.
					_uiFgCamera.orthographicSize = height / 2.0f;


					// settings
					tk2dCamera fgTK2DCamera = _uiFgCamera.GetComponent<tk2dCamera> ();
					fgTK2DCamera.nativeResolutionWidth = (int)width;
					fgTK2DCamera.nativeResolutionHeight = (int)height;
					fgTK2DCamera.forceResolution = new Vector2 ((float)width, (float)height);


				}
				return _uiFgCamera;
			}
		}

		public static Camera uiFg {
			get {
				return uiFgCamera;
			}
		}


		private static InputManager _uiFgInputManager;

		public static InputManager uiFgInputManager {
			get {
				if (_uiFgInputManager == null) {
					GameObject uiFgInputManagerGO = GameObject.Find ("board.uiFgCamera.inputManager");
					// Unlike the cameras, a missing input manager object is tolerated. The getter
					// returns null and tries the lookup again on the next call.
					if (uiFgInputManagerGO) {
						_uiFgInputManager = uiFgInputManagerGO.GetComponent<InputManager> ();
					}
				}
				return _uiFgInputManager;
			}
		}



		private static Camera _mainCamera;

		public static Camera mainCamera {
			get {
				if (_mainCamera == null) {
					// Camera.main is the first enabled camera tagged MainCamera. Only its height
					// is applied, and no tk2dCamera settings are touched.
					_mainCamera = Camera.main;


					if (Resolution.currentResolution == null) {
						return _mainCamera;
					}



					float height = Resolution.currentResolution.getHeight (Orientation.LANDSCAPE);

					_mainCamera.orthographicSize = height / 2.0f;



				}
				return _mainCamera;
			}
		}
		public static Camera main {
			get {
				return mainCamera;
			}
		}



		private static InputManager _mainInputManager;

		public static InputManager mainInputManager {
			get {
				if (_mainInputManager == null) {
					GameObject mainInputManagerGO = GameObject.Find ("board.mainCamera.inputManager");
					if (mainInputManagerGO) {
						_mainInputManager = mainInputManagerGO.GetComponent<InputManager> ();
					}
				}
				return _mainInputManager;
			}
		}



		private static Camera _uiBgCamera;

		public static Camera uiBgCamera {
			get {
				if (_uiBgCamera == null) {
					_uiBgCamera = GameObject.Find ("board.uiBgCamera").GetComponent<Camera> ();


					if (Resolution.currentResolution == null) {
						return _uiBgCamera;
					}



					float width = Resolution.currentResolution.getWidth (Orientation.LANDSCAPE);
					float height = Resolution.currentResolution.getHeight (Orientation.LANDSCAPE);

					_uiBgCamera.orthographicSize = height / 2.0f;


					// settings
					tk2dCamera bgTK2DCamera = _uiBgCamera.GetComponent<tk2dCamera> ();
					bgTK2DCamera.nativeResolutionWidth = (int)width;
					bgTK2DCamera.nativeResolutionHeight = (int)height;
					bgTK2DCamera.forceResolution = new Vector2 ((float)width, (float)height);


				}
				return _uiBgCamera;
			}
		}

		public static Camera uiBg {
			get {
				return uiBgCamera;
			}
		}



		private static Camera _mainBgCamera;

		public static Camera mainBgCamera {
			get {
				if (_mainBgCamera == null) {
					_mainBgCamera = GameObject.Find ("board.mainBgCamera").GetComponent<Camera> ();


					if (Resolution.currentResolution == null) {
						return _mainBgCamera;
					}



				
					float height = Resolution.currentResolution.getHeight (Orientation.LANDSCAPE);

					_mainBgCamera.orthographicSize = height / 2.0f;



					
				}
				// Set on every access, not only on first lookup, so the far plane is 10000 even
				// when the resolution sizing was skipped.
				_mainBgCamera.farClipPlane = 10000;
				return _mainBgCamera;
			}
		}

		public static Camera mainBg {
			get {
				return mainBgCamera;
			}
		}



	}
}
