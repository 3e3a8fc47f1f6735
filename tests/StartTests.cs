/*
 * Boots the app and checks what starting does: the sound table is filled, a launch counter in
 * PlayerPrefs goes up once per start, and five frames later the intro movie scene is loaded. A
 * debug build also sets the frame rate and shows an FPS readout under the core UI camera.
 */
using UnityEngine;
using com.eltetro;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Xunit;

namespace Game.Tests
{
	/// <summary>Launching the app from MainRoot.</summary>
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
			// The count reaches 2 after quitting and restarting, so it persists between runs.
			Assert.Equal(2, PlayerPrefs.GetInt("ApplicationLaunchCountKey"));
		}

		[Fact]
		public void ADebugBuildRunsTheCoreStepsInsideTheStartDispatchAndShowsTheFramesPerSecond()
		{
			Boot.UseNewDataFolder();
			// Set before Reset and Open so the start sequence sees it; the finally block clears
			// both static flags so they cannot leak into later tests.
			EngineHost.IsDebugBuild = true;
			try
			{
				EngineHost.Reset();
				Boot.Open();

				Assert.Equal(60, Application.targetFrameRate);
				Assert.Equal("boat", GameProperties.defaultPuzzleId);
				GameObject fps = GameObject.Find("FPS");
				Assert.Equal("core.uiCamera", fps.transform.parent.name);
				EngineHost.RunFor(1f);
				Assert.Equal("60.0 FPS", fps.GetComponent<GUIText>().text);
			}
			finally
			{
				EngineHost.IsDebugBuild = false;
				GameProperties.debug = false;
			}
		}

		[Fact]
		public void TheStartSequenceRunsOnlyOnce()
		{
			Boot.Start();

			// A second START dispatch leaves the launch count at 1.
			GameScene.MAIN.contextDispatcher.Dispatch(ContextEvent.START);

			Assert.Equal(1, PlayerPrefs.GetInt("ApplicationLaunchCountKey"));
		}
	}
}
