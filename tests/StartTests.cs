using UnityEngine;
using com.eltetro;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 1: launching the app from MainRoot.</summary>
	public class StartTests
	{
		[Fact]
		public void StartFillsTheSoundsLoadsTheMovieAndCountsLaunches()
		{
			Boot.Start();
			com.eltetro.Scene loaded = null;
			GameScene.MAIN.contextDispatcher.AddListener(CoreEvent.SCENE_LOADED, (IEvent e) => loaded = e.data as com.eltetro.Scene);
			IGameModel model = GameScene.MAIN.context.GetComponent<IGameModel>();
			Assert.Equal("sounds/sfx/click", model.sound.GetSound("click").url);
			Assert.Equal(1, PlayerPrefs.GetInt("ApplicationLaunchCountKey"));

			EngineHost.Step(5);

			Assert.Equal("movie", Application.loadedLevelName);
			Assert.Same(GameScene.INTROMOVIE, loaded);
			EngineHost.Quit();
			Boot.Restart();
			Assert.Equal(2, PlayerPrefs.GetInt("ApplicationLaunchCountKey"));
		}

		[Fact]
		public void StartRunsTheCoreStepsInOrderInsideTheStartDispatch()
		{
			Boot.UseNewDataFolder();
			EngineHost.IsDebugBuild = true;
			EngineHost.Reset();
			Boot.Open();

			Assert.Equal(60, Application.targetFrameRate);
			Assert.Equal("boat", GameProperties.defaultPuzzleId);
			GameObject fps = GameObject.Find("FPS");
			Assert.NotNull(fps);
			Assert.Equal("core.uiCamera", fps.transform.parent.name);
			EngineHost.IsDebugBuild = false;
			GameProperties.debug = false;
		}

		[Fact]
		public void TheStartSequenceRunsOnlyOnce()
		{
			Boot.Start();

			GameScene.MAIN.contextDispatcher.Dispatch(ContextEvent.START);

			Assert.Equal(1, PlayerPrefs.GetInt("ApplicationLaunchCountKey"));
		}

		[Fact]
		public void AnEventOnTheCrossContextDispatcherRunsAMainContextCommand()
		{
			Boot.Start();

			GameScene.crossContextDispatcher.Dispatch(SoundLoopEvent.PLAY, new SoundLoopData("surf"));

			Assert.NotNull(GameObject.Find("SoundFX").transform.Find("surf"));
		}

		[Fact]
		public void TheSoundViewGetsOneMediator()
		{
			GameObject root = Boot.Start();

			EngineHost.Step(2);

			Assert.Single(root.transform.Find("SoundView").GetComponents<SoundMediator>());
		}
	}
}
