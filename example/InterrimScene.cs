using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The "interrim" loading scene: its camera and the InterrimLoadingHandler with its spinning
		/// loadingRotate sprite. As in the scene, the handler is enabled before the spinner, so the
		/// spinner's fade-in ends by dispatching the handler's load event.
		/// </summary>
		public static GameObject PlaceInterrim()
		{
			GameObject root = new GameObject("interrim");
			root.SetActive(false);
			AddCamera(root, "interrim.camera");
			GameObject spinner = AddChild(root, "loadingRotate");
			spinner.AddComponent<tk2dSprite>();
			spinner.AddComponent<loadingRotate>();
			root.AddComponent<InterrimLoadingHandler>();
			root.SetActive(true);
			return root;
		}
	}
}
