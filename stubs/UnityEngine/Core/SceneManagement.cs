// Engine stand-in: scenes. Engine scenes are not written: a loaded scene is empty, and the host
// places what the scene would hold from SceneManager.sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		private int handleValue;

		internal Scene(int handle)
		{
			handleValue = handle;
		}

		public string name
		{
			get
			{
				SceneManager.SceneData d = SceneManager.Data(handleValue);
				return d != null ? d.name : null;
			}
		}

		public bool isLoaded
		{
			get
			{
				SceneManager.SceneData d = SceneManager.Data(handleValue);
				return d != null && d.loaded;
			}
		}

		public GameObject[] GetRootGameObjects()
		{
			return EngineHost.Roots(handleValue);
		}
	}

	public static class SceneManager
	{
		internal class SceneData
		{
			public int handle;
			public string name;
			public int buildIndex;
			public bool loaded;
		}

		private class PendingLoad
		{
			public AsyncOperation operation;
			public string name;
			public LoadSceneMode mode;
		}

		private static List<SceneData> scenes = new List<SceneData>();
		private static List<PendingLoad> pending = new List<PendingLoad>();
		private static Dictionary<string, int> buildIndexes = new Dictionary<string, int>();
		private static int nextHandle = 1;
		internal static int activeHandle;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static SceneData Data(int handle)
		{
			foreach (SceneData d in scenes)
			{
				if (d.handle == handle)
				{
					return d;
				}
			}
			return null;
		}

		internal static void RegisterBuildScene(string name, int index)
		{
			buildIndexes[name] = index;
		}

		private static string NameOfIndex(int index)
		{
			foreach (KeyValuePair<string, int> pair in buildIndexes)
			{
				if (pair.Value == index)
				{
					return pair.Key;
				}
			}
			return null;
		}

		private static SceneData NewScene(string name)
		{
			SceneData d = new SceneData();
			d.handle = nextHandle++;
			d.name = name;
			int index;
			d.buildIndex = buildIndexes.TryGetValue(name, out index) ? index : -1;
			d.loaded = true;
			scenes.Add(d);
			return d;
		}

		internal static void OpenFirstScene(string name)
		{
			SceneData d = NewScene(name);
			activeHandle = d.handle;
			Time.LevelLoaded();
		}

		internal static void ResetScenes()
		{
			scenes.Clear();
			pending.Clear();
			SceneData d = NewScene("");
			activeHandle = d.handle;
		}

		public static Scene GetActiveScene()
		{
			return new Scene(activeHandle);
		}

		public static Scene GetSceneByName(string name)
		{
			foreach (SceneData d in scenes)
			{
				if (d.name == name)
				{
					return new Scene(d.handle);
				}
			}
			return new Scene(0);
		}

		/// <summary>
		/// Unlike Unity, where LoadScene finishes in the next frame, this call only queues a
		/// pending load; ProcessLoads needs at least two frames to complete it, and queued loads
		/// complete one at a time in call order.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			LoadSceneAsync(sceneName, mode);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			string name = NameOfIndex(sceneBuildIndex);
			if (name == null)
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the build settings");
				return null;
			}
			return LoadSceneAsync(name, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			PendingLoad load = new PendingLoad();
			load.operation = new AsyncOperation();
			load.name = sceneName;
			load.mode = mode;
			pending.Add(load);
			return load.operation;
		}

		// Called once a frame: the first pending load reaches 0.9, then completes in a later frame
		// once its activation is allowed.
		internal static void ProcessLoads()
		{
			if (pending.Count == 0)
			{
				return;
			}
			PendingLoad load = pending[0];
			if (load.operation.progressValue < 0.9f)
			{
				load.operation.progressValue = 0.9f;
				return;
			}
			if (!load.operation.allowSceneActivation)
			{
				return;
			}
			pending.RemoveAt(0);
			Complete(load);
		}

		private static void Complete(PendingLoad load)
		{
			SceneData scene;
			if (load.mode == LoadSceneMode.Single)
			{
				EngineHost.DestroySceneRoots();
				scenes.Clear();
				scene = NewScene(load.name);
				activeHandle = scene.handle;
				Time.LevelLoaded();
				Debug.Log("[engine] Loaded scene '" + load.name + "'");
			}
			else
			{
				scene = NewScene(load.name);
				Debug.Log("[engine] Loaded scene '" + load.name + "' (additive)");
			}
			int previous = activeHandle;
			activeHandle = scene.handle;
			if (sceneLoaded != null)
			{
				sceneLoaded(new Scene(scene.handle), load.mode);
			}
			if (load.mode == LoadSceneMode.Additive)
			{
				activeHandle = previous;
			}
			else
			{
				// After the scene's objects (placed by the host on sceneLoaded) have woken.
				EngineHost.Broadcast("OnLevelWasLoaded", scene.buildIndex);
			}
			load.operation.progressValue = 1f;
			load.operation.done = true;
		}
	}
}

namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>Adds a scene to the build settings under its index (OnLevelWasLoaded).</summary>
		public static void RegisterScene(string name, int buildIndex)
		{
			SceneManagement.SceneManager.RegisterBuildScene(name, buildIndex);
		}

		/// <summary>Names the scene the player starts in; the host then builds its objects.</summary>
		public static void StartScene(string name)
		{
			SceneManagement.SceneManager.OpenFirstScene(name);
		}
	}
}
