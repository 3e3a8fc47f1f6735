using UnityEngine;
using UnityEngine.SceneManagement;
using com.eltetro;

namespace Example
{
	/// <summary>
	/// The host's part of the scenes. Engine scenes are not written: each scene loads empty and the
	/// host places here the objects that scene holds and that the game's code looks for. Each scene's
	/// objects are placed by its own Place* method (in the files beside this one).
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>
		/// Registers the build settings (scene names and indexes) and opens the first scene, the
		/// expansion check, which loads the main scene.
		/// </summary>
		public static void Open()
		{
			string main = GameScene.MAIN.id;
			foreach (com.eltetro.Scene scene in com.eltetro.Scene.allScenes)
			{
				EngineHost.RegisterScene(scene.id, scene.index);
			}
			SceneManager.sceneLoaded -= Place;
			SceneManager.sceneLoaded += Place;
			EngineHost.StartScene(ExpansionCheck);
			PlaceExpansionCheck(main);
		}

		private static void Place(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
		{
			PlaceScene(scene.name);
		}

		/// <summary>Places the objects of a freshly loaded scene.</summary>
		static partial void PlaceScene(string name);

		/// <summary>
		/// The main scene: the object with MainRoot (kept across scene loads, as the scene keeps it),
		/// the sound channels found by name, the SoundView under the root, and the AppSettings object.
		/// </summary>
		public static GameObject BuildMain()
		{
			GameObject root = new GameObject("MainRoot");
			Object.DontDestroyOnLoad(root);
			foreach (string channel in new string[] { "SoundFX", "VOChannel", "NomuteChannel" })
			{
				GameObject source = new GameObject(channel);
				source.transform.parent = root.transform;
				source.AddComponent<AudioSource>();
			}
			root.AddComponent<MainRoot>();
			// The loading marker, shown on PRELOAD (it listens on the main context, so it comes after MainRoot).
			GameObject loading = new GameObject("VisualLoadingObject");
			loading.AddComponent<MeshRenderer>().enabled = false;
			loading.AddComponent<VisualLoadingObject>();
			GameObject sound = new GameObject("SoundView");
			sound.transform.parent = root.transform;
			sound.AddComponent<SoundView>();
			BuildAppSettings(Plugin<DiagnosticsSettings>(), PurchasesPlugin(), Plugin<RemoteHierarchy.RemoteHierarchySettings>());
			return root;
		}
	}
}
