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

		/// <summary>Resets the engine, then opens the start's first scene, which loads the main scene (MainRoot starts the game).</summary>
		public static GameObject Restart()
		{
			EngineHost.IsDebugBuild = false;
			// A new launch: AppSettings runs its plugins again.
			typeof(AppSettings).GetField("IsFirstLaunch", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
			// The last launch's remote hierarchy server lets its port go, as the ended process does.
			System.Collections.IDictionary servers = (System.Collections.IDictionary)typeof(RemoteHierarchy.RemoteHierarchyServer).GetField("servers", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			foreach (System.Net.Sockets.TcpListener listener in new System.Collections.ArrayList(servers.Keys))
			{
				RemoteHierarchy.RemoteHierarchyServer.Stop(listener);
			}
			EngineHost.Reset();
			// A restart is a new process: the sound loops and voice-overs the game keeps in static lists are gone.
			((System.Collections.IList)typeof(com.eltetro.SoundGlobalizer).GetField("activeLoops", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
			com.eltetro.PlaySoundCommand.ClearPlayingVOList();
			// ... and so are the billing connection the purchase settings keep and the ocean's quit flag.
			typeof(PurchasesSettings).GetField("m_StoreController", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			typeof(com.eltetro.AquariumSpaw).GetField("IsShuttingDown", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			return Open();
		}

		/// <summary>
		/// Opens the start's first scene with the expansion file in place, as an installed app has
		/// it, and runs the frames its check takes to load the main scene.
		/// </summary>
		public static GameObject Open()
		{
			Example.Scenes.PlaceExpansionFile();
			Example.Scenes.Open();
			EngineHost.Step(2);
			return GameObject.Find("MainRoot");
		}

		public static GameObject Start()
		{
			UseNewDataFolder();
			return Restart();
		}
	}
}
