// Engine stand-in: the application (paths from settings, platform, language, scene loading, URLs).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Environment variable naming the folder behind persistentDataPath.</summary>
		public const string PersistentDataPathVariable = "GAME_PERSISTENT_DATA_PATH";

		/// <summary>Environment variable naming the folder behind temporaryCachePath.</summary>
		public const string TemporaryCachePathVariable = "GAME_TEMPORARY_CACHE_PATH";

		/// <summary>
		/// The folder comes from the environment variable, or else a folder under the system temp
		/// path, and is created on every read, unlike the engine, whose paths are fixed per
		/// platform.
		/// </summary>
		private static string Folder(string variable, string fallback)
		{
			string path = Environment.GetEnvironmentVariable(variable);
			if (string.IsNullOrEmpty(path))
			{
				path = Path.Combine(Path.GetTempPath(), "ocean-game", fallback);
			}
			Directory.CreateDirectory(path);
			return path;
		}

		public static string persistentDataPath
		{
			get { return Folder(PersistentDataPathVariable, "persistent"); }
		}

		public static string temporaryCachePath
		{
			get { return Folder(TemporaryCachePathVariable, "cache"); }
		}

		public static bool isEditor
		{
			get { return EngineHost.IsEditor; }
		}

		public static RuntimePlatform platform
		{
			get { return EngineHost.Platform; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return EngineHost.Language; }
		}

		public static int targetFrameRate { get; set; }

		public static ThreadPriority backgroundLoadingPriority { get; set; }

		public static string loadedLevelName
		{
			get { return SceneManager.GetActiveScene().name; }
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return SceneManager.LoadSceneAsync(name, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			return SceneManager.LoadSceneAsync(index, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			return SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
		}

		/// <summary>
		/// Unlike the engine, nothing is opened here: the URL is only recorded in
		/// EngineHost.OpenedURLs and logged.
		/// </summary>
		public static void OpenURL(string url)
		{
			EngineHost.OpenedURLs.Add(url);
			Debug.Log("[engine] OpenURL " + url);
		}

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
			EngineHost.Quit();
		}
	}

	public static class Screen
	{
		private static int widthValue = 1024;
		private static int heightValue = 768;

		public static int width
		{
			get { return widthValue; }
		}

		public static int height
		{
			get { return heightValue; }
		}

		public static Resolution currentResolution
		{
			get
			{
				Resolution r = new Resolution();
				r.width = widthValue;
				r.height = heightValue;
				r.refreshRate = 60;
				return r;
			}
		}

		internal static void Set(int w, int h)
		{
			widthValue = w;
			heightValue = h;
		}

		internal static void ResetScreen()
		{
			Set(1024, 768);
		}
	}

	public static partial class EngineHost
	{
		/// <summary>Sets the device's screen size in pixels (1024x768 by default).</summary>
		public static void SetScreen(int width, int height)
		{
			Screen.Set(width, height);
		}
	}
}
