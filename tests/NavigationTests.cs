/*
 * Tests moving between the title, the ocean's menu scene and the puzzle board. Each test starts a
 * fresh game and records the name of every scene loaded, as well as each GAME_MENU_ACTIVE and
 * GAME_BOARD_ACTIVE event on the cross-context dispatcher. It then moves by dispatching the events
 * the title, the ocean and the trays send. ToTitle, ToMenu and ToBoard chain, each one running the
 * one before, then dispatching one more event and running frames. The handlers are kept in fields
 * so Dispose removes the same delegates; the scene event and the cross-context dispatcher are
 * static, and without this they would keep writing into a finished test's lists.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.eltetro;
using strange.extensions.dispatcher.eventdispatcher.api;
using Xunit;

namespace Game.Tests
{
	/// <summary>Moving between the title, the ocean (menu) and the puzzle board.</summary>
	public class NavigationTests : System.IDisposable
	{
		/// <summary>
		/// Scene names in load order, cleared once the title is up, so each list starts with the
		/// first move away from the title.
		/// </summary>
		private readonly List<string> loaded = new List<string>();
		private readonly List<object> crossEvents = new List<object>();
		private readonly UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, LoadSceneMode> onLoaded;
		private readonly EventCallback onCross;

		public NavigationTests()
		{
			onLoaded = (scene, mode) => loaded.Add(scene.name);
			onCross = evt => crossEvents.Add(evt.type);
		}

		/// <summary>The engine's scene event and the cross-context dispatcher outlive a test.</summary>
		public void Dispose()
		{
			SceneManager.sceneLoaded -= onLoaded;
			GameScene.crossContextDispatcher.RemoveListener(MainEvent.GAME_MENU_ACTIVE, onCross);
			GameScene.crossContextDispatcher.RemoveListener(MainEvent.GAME_BOARD_ACTIVE, onCross);
		}

		/// <summary>Starts the game and lets the intro movie lead to the title screen ("intro").</summary>
		private void ToTitle()
		{
			Boot.Start();
			Prime31.FlurryAnalytics.loggedEvents.Clear();
			// Subscribed only after Boot.Start, so the launch's own scenes are not recorded; the
			// title's load that follows is cleared below.
			SceneManager.sceneLoaded += onLoaded;
			GameScene.crossContextDispatcher.AddListener(MainEvent.GAME_MENU_ACTIVE, onCross);
			GameScene.crossContextDispatcher.AddListener(MainEvent.GAME_BOARD_ACTIVE, onCross);
			EngineHost.RunFor(4f);
			// The title scene is named intro.
			Assert.Equal("intro", Application.loadedLevelName);
			loaded.Clear();
		}

		/// <summary>The title's Play button: SHOW_GAME_MENU on the main context.</summary>
		private void ToMenu()
		{
			ToTitle();
			GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.SHOW_GAME_MENU);
			EngineHost.RunFor(1f);
		}

		/// <summary>A puzzle chosen in the ocean: SHOW_PUZZLE on the cross-context dispatcher, as the trays send it.</summary>
		private void ToBoard()
		{
			ToMenu();
			GameScene.crossContextDispatcher.Dispatch(MainEvent.SHOW_PUZZLE, "reef");
			EngineHost.RunFor(1f);
		}

		private static bool Logged(string analyticsEvent)
		{
			return Prime31.FlurryAnalytics.loggedEvents.Exists(e => e.name == analyticsEvent);
		}

		[Fact]
		public void FromTheTitleToTheOceanToThePuzzleAndBack()
		{
			ToMenu();

			// Going to the menu passes through the interrim scene, then loads menu.
			Assert.Equal(new[] { "interrim", "menu" }, loaded);
			// The menu context held in GameProperties is the one the menu scene registered, and it
			// is active.
			Assert.Same(GameProperties.gameMenuContext, GameScene.MENU.contextView);
			Assert.True(GameProperties.gameMenuContext.activeSelf);
			Assert.Equal(new object[] { MainEvent.GAME_MENU_ACTIVE }, crossEvents);

			GameScene.crossContextDispatcher.Dispatch(MainEvent.SHOW_PUZZLE, "reef");
			EngineHost.RunFor(1f);

			Assert.Equal("board", Application.loadedLevelName);
			// The puzzle id sent with SHOW_PUZZLE becomes the game model's current puzzle.
			Assert.Equal("reef", GameScene.MAIN.context.GetComponent<IGameModel>().puzzle.currentPuzzleId);
			Assert.True(GameProperties.gameBoardContext.activeSelf);
			Assert.True(Logged("Entered Puzzle reef"));

			Camera ui = GameObject.Find("board.uiFgCamera").GetComponent<Camera>();
			// A press and release on the board's aquaButton, placed through the UI foreground
			// camera, leaves the puzzle.
			EngineHost.TouchDown(0, ui.WorldToScreenPoint(GameObject.Find("aquaButton").transform.position));
			EngineHost.Step();
			EngineHost.TouchUp(0);
			EngineHost.RunFor(1.5f);

			Assert.True(Logged("Puzzle aborted (reef)"));
			// Trace: title to menu (interrim, menu), to the puzzle (interrim, board, reefPreload),
			// back to the ocean (interrim, menu); the menu's active event is sent again on the
			// return.
			Assert.Equal(new[] { "interrim", "menu", "interrim", "board", "reefPreload", "interrim", "menu" }, loaded);
			Assert.Equal(new object[] { MainEvent.GAME_MENU_ACTIVE, MainEvent.GAME_BOARD_ACTIVE, MainEvent.GAME_MENU_ACTIVE }, crossEvents);
			Assert.True(GameProperties.gameMenuContext.activeSelf);
			// The engine logged no error during the whole round trip.
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		[Fact]
		public void TheInterrimHopTakesTheLoadEventOfTheLatestRequest()
		{
			ToMenu();

			// The ocean's home button: the interrim scene last led to the menu, now to the title.
			GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.RELOAD_START_SCREEN);
			EngineHost.RunFor(1f);

			Assert.Equal(new[] { "interrim", "menu", "interrim", "intro" }, loaded);
			// InterrimLoadingHandler.loadEvent is static, so it holds the event of whichever
			// request came last.
			Assert.Equal(MainEvent.LOAD_START_SCREEN, InterrimLoadingHandler.loadEvent);
		}

		[Fact]
		public void ShowingTheOceanAgainKeepsTheLoadedMenu()
		{
			ToMenu();
			GameObject menu = GameProperties.gameMenuContext;

			GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.SHOW_GAME_MENU);
			EngineHost.RunFor(1f);

			// Asking for the shown menu again loads no scene and keeps the same context object,
			// yet GAME_MENU_ACTIVE is sent a second time.
			Assert.Equal(new[] { "interrim", "menu" }, loaded);
			Assert.Same(menu, GameProperties.gameMenuContext);
			Assert.Equal(new object[] { MainEvent.GAME_MENU_ACTIVE, MainEvent.GAME_MENU_ACTIVE }, crossEvents);
		}

		[Fact]
		public void TheBackKeyLeavesThePuzzle()
		{
			ToBoard();

			// Unity reports the Android back button as Escape; on the board it aborts the puzzle
			// just as the aquaButton does.
			EngineHost.PressKey(KeyCode.Escape);
			EngineHost.RunFor(1.5f);

			Assert.True(Logged("Puzzle aborted (reef)"));
			Assert.Equal("menu", Application.loadedLevelName);
		}

		[Fact]
		public void NextFromTheReefPuzzleShowsItAgainOnTheSameBoard()
		{
			ToBoard();
			object shown = null;
			EventCallback onShow = e => shown = e.data;
			// Records the data of the SHOW_PUZZLE that the next button sends; it is removed before
			// the asserts so it does not outlive the test.
			GameScene.crossContextDispatcher.AddListener(MainEvent.SHOW_PUZZLE, onShow);
			GameObject board = GameProperties.gameBoardContext;
			loaded.Clear();

			GameNavView nav = Object.FindObjectOfType<GameNavView>();
			// The click is dispatched straight on the nav view's dispatcher, with the button's
			// name as its data.
			nav.dispatcher.Dispatch(InputEvent.CLICK, "nextButton");
			EngineHost.RunFor(1f);
			GameScene.crossContextDispatcher.RemoveListener(MainEvent.SHOW_PUZZLE, onShow);

			Assert.Equal("reef", shown);
			Assert.Same(board, GameProperties.gameBoardContext);
			// The same board sets the puzzle again (with its preload scene); nothing goes through the interrim scene.
			Assert.Equal(new[] { "reefPreload" }, loaded);
			// ToBoard logged Entered Puzzle reef once, and showing the puzzle again logs it a
			// second time.
			Assert.Equal(2, Prime31.FlurryAnalytics.loggedEvents.FindAll(e => e.name == "Entered Puzzle reef").Count);
		}

		[Fact]
		public void ALongSuspendReturnsToTheTitleAndClearsTheOcean()
		{
			ToBoard();
			// Lowers the suspend time that sends the game back to the title to 2 seconds: the 1
			// second pause below stays on the board, the 3 second one returns to the title.
			PlayerPrefs.SetFloat("DurationSpendInSuspentionNeededToReturnToTitleScreen", 2f);
			// A fish collection in both the preference and the spawner, plus a boat spawn mark, so
			// the return to the title can be seen to clear them.
			PlayerPrefs.SetString("fishcollection", ",orca");
			AquariumSpaw.instance.FishCollection.Add("orca");
			AquariumSpaw.instance.SetShouldSpawn(AquariumSpaw.PuzzleBoat);

			// Pause(true) and Pause(false) model the app going to the background and coming back.
			EngineHost.Pause(true);
			EngineHost.RunFor(1f);
			EngineHost.Pause(false);
			EngineHost.RunFor(1f);
			Assert.Equal("board", Application.loadedLevelName);

			EngineHost.Pause(true);
			EngineHost.RunFor(3f);
			EngineHost.Pause(false);
			EngineHost.RunFor(1f);

			Assert.Equal("", PlayerPrefs.GetString("fishcollection"));
			Assert.Empty(AquariumSpaw.instance.FishCollection);
			Assert.False(AquariumSpaw.instance.GetShouldSpawn(AquariumSpaw.PuzzleBoat));
			Assert.Equal("intro", Application.loadedLevelName);
		}

		[Fact]
		public void AnObjectKeptUntilTheBoardGoesWhenTheBoardLoads()
		{
			ToMenu();
			GameObject kept = new GameObject("kept");
			// DestroyCase.board marks the object to outlive scene loads until the board scene
			// loads.
			kept.AddComponent<DontDestroyOnLoad>().caseToDestroy = DestroyCase.board;

			GameScene.crossContextDispatcher.Dispatch(MainEvent.SHOW_PUZZLE, "reef");
			// Steps one frame at a time until the interrim scene is active, to check the object
			// outlives that hop and goes only once board loads.
			while (Application.loadedLevelName != "interrim")
			{
				EngineHost.Step();
			}
			Assert.True(kept != null);
			EngineHost.RunFor(1f);

			Assert.Equal("board", Application.loadedLevelName);
			Assert.True(kept == null);
		}
	}
}
