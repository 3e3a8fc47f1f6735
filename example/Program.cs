using System;
using UnityEngine;
using com.eltetro;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Example
{
	/// <summary>
	/// Starts the game as the player does: opens the first scene (the expansion check, which loads
	/// the main scene; the host plays the store's part), runs frames of the engine stand-in (1500 by
	/// default, or the number given) and prints the log.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			int frames = args.Length > 0 ? int.Parse(args[0]) : 1500;
			int exceptions = 0;
			EngineHost.MessageLogged += (type, text) => { if (type == LogType.Exception) exceptions++; };
			EngineHost.Reset();
			Scenes.Open();
			Player.Begin();
			Debug.Log("[host] first scene '" + Application.loadedLevelName + "': the expansion-file check");
			EngineHost.Step();
			if (GooglePlayDownloader.fetchRequests > 0)
			{
				Debug.Log("[host] the store's download leaves the expansion file " + Scenes.PlaceExpansionFile());
			}
			int frame = 1;
			for (; frame < frames && GameObject.Find("MainRoot") == null; frame++)
			{
				EngineHost.Step();
			}
			GameScene.MAIN.contextDispatcher.AddListener(CoreEvent.SCENE_LOADED, OnSceneLoaded);
			IGameModel model = GameScene.MAIN.context.GetComponent<IGameModel>();
			Debug.Log("[host] GameScene.MAIN holds " + GameScene.MAIN.context.GetType().Name + "; sound 'surf' plays "
				+ model.sound.GetSound("surf").url + "; launch count " + PlayerPrefs.GetInt("ApplicationLaunchCountKey"));
			EngineHost.Step(frames - frame);
			Debug.Log("[host] " + frames + " frames run, scene '" + Application.loadedLevelName + "', " + exceptions + " exceptions");
			EngineHost.Quit();
			return exceptions == 0 ? 0 : 1;
		}

		private static void OnSceneLoaded(IEvent evt)
		{
			com.eltetro.Scene scene = evt.data as com.eltetro.Scene;
			Debug.Log("[host] SCENE_LOADED " + (scene != null ? scene.id : "?"));
		}
	}
}
