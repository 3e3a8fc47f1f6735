using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Starts the game as example/ does, on a fresh persistent-data folder, so each test begins
	/// from a first launch.
	/// </summary>
	public static class Boot
	{
		public static string UseNewDataFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "ocean-game-tests", Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, Path.Combine(folder, "persistent"));
			Environment.SetEnvironmentVariable(Application.TemporaryCachePathVariable, Path.Combine(folder, "cache"));
			return folder;
		}

		/// <summary>Resets the engine, then opens the main scene and builds its objects (MainRoot starts the game).</summary>
		public static GameObject Restart()
		{
			EngineHost.IsDebugBuild = false;
			com.eltetro.SoundGlobalizer.KillEverything(); // its static list of loops would outlive the reset
			EngineHost.Reset();
			Example.Scenes.Open();
			return Example.Scenes.BuildMain();
		}

		public static GameObject Start()
		{
			UseNewDataFolder();
			return Restart();
		}
	}
}
