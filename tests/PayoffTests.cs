using System.Collections.Generic;
using UnityEngine;
using com.eltetro;
using Xunit;

namespace Game.Tests
{
	/// <summary>The payoff mini-games after a puzzle, each with its view as the board holds it.</summary>
	public class PayoffTests : System.IDisposable
	{
		private readonly List<string> played = new List<string>();
		private readonly List<string> exceptions = new List<string>();
		private readonly System.Action<LogType, string> onLog;

		public PayoffTests()
		{
			onLog = (type, text) => { if (type == LogType.Exception) exceptions.Add(text); };
		}

		public void Dispose()
		{
			EngineHost.MessageLogged -= onLog;
		}

		/// <summary>Starts the game, enters the ocean and opens the puzzle on the board, as the puzzle tray does.</summary>
		private void ToBoard(string puzzle)
		{
			Boot.Start();
			EngineHost.MessageLogged += onLog;
			EngineHost.RunFor(4f);
			GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.SHOW_GAME_MENU);
			EngineHost.RunFor(1f);
			GameScene.crossContextDispatcher.Dispatch(MainEvent.SHOW_PUZZLE, puzzle);
			EngineHost.RunFor(1f);
			GameScene.MAIN.contextDispatcher.AddListener(SoundEvent.PLAY, evt => played.Add(((SoundEventData)evt.data).SoundID));
		}

		/// <summary>After the puzzle's introduction the player solves it by dragging its pieces: the board switches the payoff on.</summary>
		private static void Solve()
		{
			EngineHost.RunFor(1f);
			PuzzleBoardTests.Solve();
		}

		/// <summary>The puzzle solved, its sparkles end and the board starts the payoff.</summary>
		private static void SolveUntilThePayoffStarts()
		{
			bool started = false;
			GameScene.BOARD.contextDispatcher.AddListener(GameBoardEvent.PAYOUT_START, evt => started = true);
			Solve();
			for (int frame = 0; frame < 600 && !started; frame++)
			{
				EngineHost.Step();
			}
		}

		/// <summary>A tap where the board's UI camera shows the object.</summary>
		private static void TapOnTheBoardsUi(string name)
		{
			Vector2 at = GameBoardCamera.uiFg.WorldToScreenPoint(GameObject.Find(name).transform.position);
			Finger.Drag(at, at, 0);
		}

		/// <summary>The home button touched: the board leaves for the ocean.</summary>
		private static aquariumController Home()
		{
			TapOnTheBoardsUi("aquaButton");
			EngineHost.RunFor(5f);
			Assert.Equal("menu", Application.loadedLevelName);
			return Object.FindObjectOfType<aquariumController>();
		}

		private static Vector2 OnScreen(Vector3 world)
		{
			return GameBoardCamera.main.WorldToScreenPoint(world);
		}

		private static Vector2 OnScreen(Component target)
		{
			return OnScreen(target.transform.position);
		}

		private static void Tap(Component target)
		{
			Finger.Drag(OnScreen(target), OnScreen(target), 0);
		}

		private static void Drag(Component item, Component onto)
		{
			Finger.Drag(OnScreen(item), OnScreen(onto), 1);
		}

		/// <summary>The text of the payoff's score HUD or of its scoreboard popup ("scoreHud", "scoreboardPopup").</summary>
		private static string Score(string shown)
		{
			GameObject text = GameObject.Find(shown + "(Clone)/guitext");
			return text == null ? null : text.GetComponent<GUIText>().text;
		}

		private static List<T> All<T>() where T : Object
		{
			return new List<T>(Object.FindObjectsOfType<T>());
		}

		[Fact]
		public void ReefSharksScaredAwayScoreAndTheNextWaveComes()
		{
			ToBoard("reef");
			Assert.Empty(All<SharkView>());
			Solve();

			List<SharkView> first = All<SharkView>();
			Assert.Equal(2, first.Count);
			Assert.Equal("00", Score("scoreHud"));
			Tap(first[0]);
			Assert.Equal("01", Score("scoreHud"));
			Tap(first[1]);

			Assert.Equal("02", Score("scoreHud"));
			Assert.Equal(5, All<SharkView>().Count);
			EngineHost.RunFor(3f);
			Assert.Equal(3, All<SharkView>().Count);
			Assert.Null(Score("scoreboardPopup"));

			EngineHost.RunFor(60f);
			Assert.Equal("your score is: " + int.Parse(Score("scoreHud")), Score("scoreboardPopup"));
		}

		[Fact]
		public void ReefWavesComeInTwoThreeFourThenFivePlusTwoSharksAndStartOver()
		{
			ToBoard("reef");
			Solve();

			List<int> batches = new List<int>();
			HashSet<SharkView> seen = new HashSet<SharkView>();
			for (int frame = 0; frame < 1000 && batches.Count < 6; frame++)
			{
				List<SharkView> fresh = All<SharkView>().FindAll(shark => seen.Add(shark));
				if (fresh.Count > 0)
				{
					batches.Add(fresh.Count);
				}
				if (batches.Count < 6)
				{
					fresh.ForEach(Tap);
				}
				EngineHost.Step();
			}

			Assert.Equal(new[] { 2, 3, 4, 5, 2, 2 }, batches);
			Assert.Equal("16", Score("scoreHud"));

			// The last two sharks reach the octopus after the end: no wave comes back and the scoreboard shows once.
			int popups = 0;
			GameScene.BOARD.contextDispatcher.AddListener(GameBoardEvent.ADD_SCOREBOARD_POPUP, evt => popups++);
			EngineHost.RunFor(70f);
			Assert.Empty(All<SharkView>());
			Assert.Equal(1, popups);
		}

		/// <summary>A bubble still to be popped (a popped one has lost its body).</summary>
		private static BubbleView NextBubble()
		{
			BubbleView bubble;
			while ((bubble = All<BubbleView>().Find(b => b.transform.Find("bubbleObject") != null && b.transform.position.x > 0f)) == null)
			{
				EngineHost.Step();
			}
			return bubble;
		}

		[Fact]
		public void TheSolvedBoatRacesPopsBubblesUntilTheFinishLineAndSailsIntoTheOcean()
		{
			ToBoard("boat");
			SolveUntilThePayoffStarts();
			Assert.Contains("boatinstr", played);
			Assert.Empty(All<BubbleView>());

			// Pressing the boat starts the race; the finger then drags it onto bubble after bubble: each scores, the third speeds the race up.
			EngineHost.TouchDown(0, OnScreen(Object.FindObjectOfType<BoatView>()));
			EngineHost.Step();
			List<float> speeds = new List<float>();
			for (int popped = 1; popped <= 3; popped++)
			{
				EngineHost.TouchMove(0, OnScreen(NextBubble()));
				EngineHost.Step(2);
				Assert.Equal("0" + popped, Score("scoreHud"));
				Transform island = GameObject.Find("island").transform;
				float x = island.position.x;
				EngineHost.Step();
				speeds.Add(x - island.position.x);
			}
			Assert.Equal(new[] { 3f, 3f, 4f }, speeds);
			EngineHost.TouchMove(0, OnScreen(new Vector3(-1500f, 0f, 0f)));
			EngineHost.Step();
			EngineHost.TouchUp(0);

			// Parked off the course, the boat lets the next bubbles pass: they go without a score.
			EngineHost.RunFor(20f);
			Assert.Equal("03", Score("scoreHud"));
			Assert.True(All<BubbleView>().TrueForAll(b => b.transform.position.x >= 0f));
			Assert.Null(GameObject.Find("finishline"));
			EngineHost.RunFor(40f);
			Assert.NotNull(GameObject.Find("finishline"));
			// The race then slows down step by step to a stop; finer physics steps take less clock time.
			EngineHost.FixedTimeStep = 1f / 600f;
			try
			{
				EngineHost.RunFor(7.5f);
			}
			finally
			{
				EngineHost.FixedTimeStep = 1f / 60f;
			}
			Assert.Equal("your score is: 3", Score("scoreboardPopup"));

			Assert.True(Home().Boat.activeSelf);
			Assert.Empty(exceptions);
		}

		[Fact]
		public void TheBoatRaceStartsWhenTheBoatIsPressedHoweverLongThePlayerWaits()
		{
			ToBoard("boat");
			SolveUntilThePayoffStarts();
			EngineHost.RunFor(65f);
			Assert.Null(GameObject.Find("finishline"));

			Tap(Object.FindObjectOfType<BoatView>());
			EngineHost.RunFor(20f);
			Assert.NotNull(GameObject.Find("island"));
			Assert.Null(GameObject.Find("finishline"));
			Assert.Null(Score("scoreboardPopup"));
			Assert.Empty(exceptions);
		}

		[Fact]
		public void TheSolvedSubmarineDivesCollectsCoinsPaintsWithTheJellyFinishesAndSailsIntoTheOcean()
		{
			ToBoard("submarine");
			SolveUntilThePayoffStarts();
			SubView sub = Object.FindObjectOfType<SubView>();
			EngineHost.RunFor(5.5f);
			Assert.Equal(new Vector3(0.3f, 0.3f, 1f), sub.transform.localScale);
			Assert.True(sub.animate);

			// The finger steers the sub's height towards what comes next: a jelly still to paint, else a coin, until both are reached.
			EngineHost.SetMouse(OnScreen(sub), true);
			JellyfishView painted = null;
			for (int frame = 0; frame < 4000 && (painted == null || Score("scoreHud") == "00"); frame++)
			{
				List<Component> ahead = new List<Component>(All<BubbleView>().FindAll(c => c.transform.position.x > sub.transform.position.x));
				ahead.AddRange(All<JellyfishView>().FindAll(j => j.transform.position.x > sub.transform.position.x && j.transform.Find("Paint") == null));
				ahead.Sort((a, b) => (b is JellyfishView).CompareTo(a is JellyfishView) * 10 + a.transform.position.x.CompareTo(b.transform.position.x));
				if (ahead.Count > 0)
				{
					EngineHost.SetMouse(new Vector2(OnScreen(sub).x, OnScreen(ahead[0]).y), true);
				}
				EngineHost.Step();
				painted = All<JellyfishView>().Find(j => j.transform.Find("Paint") != null);
			}
			EngineHost.SetMouse(Vector3.zero, false);

			Assert.True(int.Parse(Score("scoreHud")) > 0);
			TrailRenderer trail = painted.transform.Find("Paint").GetComponent<TrailRenderer>();
			Assert.Equal("jelly paint (Instance)", trail.material.name);
			EngineHost.Step(10);
			Assert.Equal(painted.transform.position + new Vector3(0f, -4f, -4f), trail.transform.position);

			EngineHost.RunFor(60f);
			Assert.Equal("your score is: " + int.Parse(Score("scoreHud")), Score("scoreboardPopup"));

			Assert.True(Home().SubMarine.activeSelf);
			Assert.Empty(exceptions);
		}

		/// <summary>The dumbo quiz after its introduction: the row with its grey slot and the three answers.</summary>
		private static void DumboParts(out DumboView slot, out DumboView right, out List<DumboView> wrong)
		{
			slot = null;
			foreach (Transform element in GameObject.Find("pattern-container").transform)
			{
				if (element.GetComponent<DumboView>().data == null)
				{
					slot = element.GetComponent<DumboView>();
				}
			}
			right = null;
			wrong = new List<DumboView>();
			foreach (Transform answer in GameObject.Find("answers-container").transform)
			{
				DumboView view = answer.GetComponent<DumboView>();
				if (view.data.isCorrect)
				{
					right = view;
				}
				else
				{
					wrong.Add(view);
				}
			}
		}

		[Fact]
		public void DumboWrongAnswersGiveEverCloserHintsAndTheRightOneInTheSlotCompletesThePattern()
		{
			ToBoard("dumbo");
			EngineHost.RunFor(7f);
			played.Clear();
			DumboView slot, right;
			List<DumboView> wrong;
			DumboParts(out slot, out right, out wrong);

			// Each wrong answer in the slot goes back with a closer hint: "wrong", then the missing colour's two hints.
			for (int attempt = 0; attempt < 3; attempt++)
			{
				Drag(wrong[attempt % 2], slot);
				EngineHost.RunFor(1.5f);
				Assert.Equal(wrong[attempt % 2].initPos, wrong[attempt % 2].transform.position);
			}
			List<string> hints = right.data.color.hintSounds;
			Assert.Equal(new[] { "puzzle 65-Audio", hints[0], hints[1] }, played);

			// The right answer dropped beside the slot goes back too, without a word.
			EngineHost.TouchDown(0, OnScreen(right));
			EngineHost.Step();
			EngineHost.TouchMove(0, OnScreen(right.transform.position + new Vector3(-1500f, 0f, 0f)));
			EngineHost.Step();
			EngineHost.TouchUp(0);
			EngineHost.RunFor(1f);
			Assert.Equal(right.initPos, right.transform.position);
			Assert.Equal(3, played.Count);
			Assert.True(slot != null);

			// In the slot it completes the pattern, and the next pattern comes.
			Drag(right, slot);
			EngineHost.RunFor(0.5f);
			Assert.True(slot == null);
			Assert.Equal("pattern-container", right.transform.parent.name);
			EngineHost.RunFor(5f);
			DumboView nextSlot, nextRight;
			DumboParts(out nextSlot, out nextRight, out wrong);
			Assert.NotNull(nextSlot);
			Assert.NotSame(right, nextRight);
			// The new row's characters go back to where they stand (they bob up and down from there).
			foreach (Transform element in GameObject.Find("pattern-container").transform)
			{
				if (element != nextSlot.transform)
				{
					Assert.Equal(element.position.x, element.GetComponent<DumboView>().initPos.x);
				}
			}
		}

		[Fact]
		public void DeepCreatureLightsUpUnderTheFingerAndTheRippleRunsOutward()
		{
			ToBoard("deep");
			PayoffDeepView deep = Object.FindObjectOfType<PayoffDeepView>();
			List<GlowDude> grid = All<GlowDude>();
			Assert.Equal(100, grid.Count);
			// A creature alone under the finger.
			GlowDude touched = grid.Find(g => grid.FindAll(o => o.GetComponent<Renderer>().bounds.Contains(g.GetComponent<Renderer>().bounds.center)).Count == 1);
			EngineHost.SetMouse(OnScreen(touched.GetComponent<Renderer>().bounds.center), false);
			EngineHost.Step();

			Assert.Equal(1f, touched.stimulation);
			Assert.True(touched.mouseOn);
			GlowDude right = deep.getGridItem(touched.arrayPos + 1);
			Assert.Equal(touched.GridPos + Vector2.right, right.GridPos);
			Assert.True(right.stimulation > right.defaultGlow);
			Assert.Equal(grid.Count - 1, grid.FindAll(g => !g.mouseOn).Count);

			// Once the finger goes, the light fades; the ripple runs on to the neighbours and does not come straight back.
			EngineHost.SetMouse(new Vector3(-5000f, -5000f, 0f), false);
			float glow = touched.stimulation;
			for (int frame = 0; frame < 4; frame++)
			{
				EngineHost.Step();
				Assert.True(touched.stimulation < glow);
				glow = touched.stimulation;
			}
		}

		[Fact]
		public void SinkPayoffSwitchesItsWaterOn()
		{
			ToBoard("sink");

			Assert.NotNull(Object.FindObjectOfType<PayoffSinkView>());
			Assert.True(GameObject.Find("foreground0").GetComponent<Collider>().enabled);
		}

		[Fact]
		public void BabyOrcasMotherSwimsInWhenThePuzzleIsDone()
		{
			ToBoard("baby");
			Assert.Null(GameObject.Find("payoff.view"));
			// No voice-over ends the baby's introduction: the continue button skips it.
			TapOnTheBoardsUi("continuebutton");
			SolveUntilThePayoffStarts();

			Transform mother = GameObject.Find("payoff.view").transform.Find("static parent(Clone)");
			Assert.NotEqual(new Vector3(16166f, -6340f, 548f), mother.position);
			EngineHost.RunFor(3.1f);
			Assert.Equal(new Vector3(16166f, -6340f, 548f), mother.position);
			Assert.Contains("orcamother", played);
		}
	}
}
