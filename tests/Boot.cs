using System;
using System.IO;
using System.Reflection;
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
			// A new launch: AppSettings runs its plugins again.
			typeof(AppSettings).GetField("IsFirstLaunch", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
			EngineHost.Reset();
			// A restart is a new process: the sound loops and voice-overs the game keeps in static lists are gone.
			((System.Collections.IList)typeof(com.eltetro.SoundGlobalizer).GetField("activeLoops", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
			com.eltetro.PlaySoundCommand.ClearPlayingVOList();
			// ... and so are the billing connection the purchase settings keep and the ocean's quit flag.
			typeof(PurchasesSettings).GetField("m_StoreController", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			typeof(com.eltetro.AquariumSpaw).GetField("IsShuttingDown", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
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
