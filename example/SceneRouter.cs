using UnityEngine;
using com.eltetro;

namespace Example
{
	/// <summary>
	/// Hands each freshly loaded scene to the method that places its objects (one file per scene),
	/// and the small builders those files share.
	/// </summary>
	public static partial class Scenes
	{
		static partial void PlaceScene(string name)
		{
			if (name == GameScene.MAIN.id)
			{
				BuildMain();
			}
			else if (name == GameScene.INTROMOVIE.id)
			{
				PlaceMovie();
			}
			else if (name == GameScene.STARTSCREEN.id)
			{
				PlaceIntro();
			}
			else if (name == GameScene.INTERRIM.id)
			{
				PlaceInterrim();
			}
			else if (name == GameScene.MENU.id)
			{
				PlaceMenu();
			}
			else if (name == GameScene.BOARD.id)
			{
				PlaceBoard();
			}
			else if (name.EndsWith("Preload"))
			{
				PlacePreload(name);
			}
		}

		/// <summary>The title screen ("intro").</summary>
		static partial void PlaceIntro();

		/// <summary>A puzzle's additive preload scene ("reefPreload" ...), loaded by the board.</summary>
		private static void PlacePreload(string name)
		{
			PlacePuzzlePreload(name);
			PlacePayoffPreload(name);
		}

		/// <summary>The puzzle's art that the preload scene holds.</summary>
		static partial void PlacePuzzlePreload(string name);

		/// <summary>The puzzle's payoff view that the preload scene holds.</summary>
		static partial void PlacePayoffPreload(string name);

		/// <summary>An orthographic camera (one world unit a pixel) with its 2D Toolkit camera, 10 units back.</summary>
		private static GameObject AddCamera(GameObject parent, string name)
		{
			GameObject go = AddChild(parent, name);
			go.transform.position = new Vector3(0f, 0f, -10f);
			Camera camera = go.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = Screen.height / 2f;
			go.AddComponent<tk2dCamera>();
			return go;
		}

		/// <summary>The camera's input manager "(camera name).inputManager", under the camera.</summary>
		private static InputManager AddInputManager(GameObject camera)
		{
			return AddChild(camera, camera.name + ".inputManager").AddComponent<InputManager>();
		}

		/// <summary>Anchors at the corners (TL, TR, BL, BR) or the centre (MC) of the camera's view.</summary>
		private static void AddAnchors(GameObject camera, params string[] names)
		{
			foreach (string name in names)
			{
				string corner = name.Substring("anchor".Length);
				float x = corner[1] == 'L' ? -Screen.width / 2f : corner[1] == 'R' ? Screen.width / 2f : 0f;
				float y = corner[0] == 'T' ? Screen.height / 2f : corner[0] == 'B' ? -Screen.height / 2f : 0f;
				AddChild(camera, name).transform.localPosition = new Vector3(x, y, 10f);
			}
		}

		private static GameObject AddChild(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}
	}
}
