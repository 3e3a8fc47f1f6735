using UnityEngine;
using com.eltetro;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The "menu" scene (the ocean), as far as moving between scenes needs it: the GameMenuRoot
		/// (its context hides the whole scene until the menu is shown) holding the menu camera
		/// "menu.mainCamera" (tagged MainCamera) with its anchors and its input manager, and the
		/// aquarium camera. The puzzle tray, the fish tray and the ocean are placed here by their
		/// own steps.
		/// </summary>
		public static GameObject PlaceMenu()
		{
			GameObject root = new GameObject("GameMenuRoot");
			root.AddComponent<GameMenuRoot>();
			GameObject camera = AddCamera(root, "menu.mainCamera");
			camera.tag = "MainCamera";
			AddAnchors(camera, "anchorTL", "anchorTR", "anchorBL", "anchorBR", "anchorMC");
			AddCamera(root, "aquarium.camera");
			PlaceOcean(root);
			// After the ocean's: the first input manager found (Parallax, the water) is the aquarium camera's.
			AddInputManager(camera);
			PlacePuzzleTray(root);
			PlaceFactsBubbles(root);
			return root;
		}

		/// <summary>The ocean: the aquarium, its camera's controls and the fish tray.</summary>
		static partial void PlaceOcean(GameObject root);

		/// <summary>The puzzle tray (GameMenuView) and what the purchase of the puzzle pack needs.</summary>
		static partial void PlacePuzzleTray(GameObject root);

		/// <summary>The facts bubbles' spawner.</summary>
		static partial void PlaceFactsBubbles(GameObject root);
	}
}
