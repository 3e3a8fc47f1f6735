using UnityEngine;
using com.eltetro;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The "board" scene: the GameBoardRoot (its context hides the whole scene until the board
		/// is shown) holding the board view "board.view" and the four board cameras: the main camera
		/// (tagged MainCamera) with its input manager, the background camera, the UI background
		/// camera with the piece trays "anchorTR/pieceBg0..2" in its top right corner, and the UI
		/// foreground camera with its input manager, the continue button "anchorTR/continuebutton",
		/// the navigation view at its top left corner, the fade plane and the "feedback01"
		/// particles; and the puzzle prefabs the project ships.
		/// </summary>
		public static GameObject PlaceBoard()
		{
			GameObject root = new GameObject("GameBoardRoot");
			root.AddComponent<GameBoardRoot>();
			GameObject main = AddCamera(root, "board.mainCamera");
			main.tag = "MainCamera";
			AddInputManager(main);
			AddCamera(root, "board.mainBgCamera");
			GameObject uiBg = AddCamera(root, "board.uiBgCamera");
			AddAnchors(uiBg, "anchorTR");
			for (int i = 0; i < 3; i++)
			{
				GameObject tray = AddChild(uiBg.transform.Find("anchorTR").gameObject, "pieceBg" + i);
				tray.AddComponent<tk2dSprite>();
				tray.transform.localPosition = new Vector3(-150f, -150f - 250f * i, 0f);
			}
			GameObject uiFg = AddCamera(root, "board.uiFgCamera");
			AddInputManager(uiFg);
			AddAnchors(uiFg, "anchorTL", "anchorTR");
			GameObject button = AddChild(uiFg.transform.Find("anchorTR").gameObject, "continuebutton");
			button.AddComponent<tk2dSprite>();
			button.AddComponent<BoxCollider>();
			button.AddComponent<BasicButton>();
			AddChild(uiFg.transform.Find("anchorTL").gameObject, "board.nav").AddComponent<GameNavView>();
			GameObject fade = AddChild(uiFg, "fadeInPlane");
			fade.AddComponent<MeshRenderer>().enabled = false;
			fade.AddComponent<FadeInPlane>();
			GameObject feedback = AddChild(uiFg, "feedback01");
			AddChild(feedback, "sparkles").AddComponent<ParticleSystem>();
			feedback.AddComponent<testParticleActivate>();
			AddChild(root, "board.view").AddComponent<GameBoardView>();
			RegisterPuzzleArt();
			RegisterPayoffPrefabs();
			return root;
		}
	}
}
