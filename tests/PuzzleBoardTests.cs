/*
 * Each board test first runs ToBoard, which boots the game through EngineHost, sends a puzzle to
 * the board and only then hooks listeners that record every board event and every played sound.
 * Tests then move pieces with simulated touches and check the recorded event order, the camera
 * position, the slot's hint shader value or the creatures' animations. Solve is shared with the
 * payoff tests and stops once no piece is offered. The last three tests skip the board: after
 * EngineHost.Reset they read PuzzleModel directly to check config parsing, the order pieces are
 * offered in and which screens pick the wide config.
 */
using System.Collections.Generic;
using UnityEngine;
using com.eltetro;
using strange.extensions.dispatcher.eventdispatcher.api;
using Xunit;

namespace Game.Tests
{
	/// <summary>Solving a puzzle on the board, its completion, the board's creatures, and the developers' fast-forward.</summary>
	public class PuzzleBoardTests
	{
		/// <summary>
		/// Holds the type of each board event, in order, from the moment ToBoard registers its
		/// listeners, so anything the board raised while opening or fast-forwarding is not in it.
		/// </summary>
		private readonly List<object> events = new List<object>();
		private readonly List<string> sounds = new List<string>();
		/// <summary>
		/// Set only by ToBoard, so Tap must not run before it.
		/// </summary>
		private Camera camera;

		/// <summary>
		/// From the start to the board showing the puzzle, as the ocean's puzzle tray sends it. The
		/// ocean keeps the AquariumSpaw (the tray reads it, in the ocean, before it offers a puzzle).
		/// </summary>
		private void ToBoard(string puzzle, int frame = 0, int placedByTheBoard = 0)
		{
			Boot.Start();
			GameProperties.defaultPuzzleFrameIndex = frame;
			EngineHost.RunFor(4f);
			GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.SHOW_GAME_MENU);
			EngineHost.RunFor(1f);
			Assert.NotNull(AquariumSpaw.instance);
			// Set after the ocean has loaded and before SHOW_PUZZLE; with 2 for the submarine, two
			// pieces are placed for the finger, which is then offered the captain.
			GameProperties.defaultPuzzlePieceIndex = placedByTheBoard;
			GameScene.crossContextDispatcher.Dispatch(MainEvent.SHOW_PUZZLE, puzzle);
			EngineHost.RunFor(2f);
			// Every enum value gets a listener feeding the same list, so the order across event
			// types is kept; registering after the two seconds of opening leaves the opening's
			// events out.
			foreach (GameBoardEvent type in System.Enum.GetValues(typeof(GameBoardEvent)))
			{
				GameScene.BOARD.contextDispatcher.AddListener(type, (EventCallback)(e => events.Add(e.type)));
			}
			// The cast picks the dispatcher overload whose callback receives the event object,
			// whose data carries the sound ID.
			GameScene.MAIN.contextDispatcher.AddListener(SoundEvent.PLAY, (EventCallback)(e => sounds.Add(((SoundEventData)e.data).SoundID)));
			camera = GameObject.Find("board.mainCamera").GetComponent<Camera>();
		}

		/// <summary>The piece offered in the tray: the one puzzle piece that still takes drags.</summary>
		private static GameObject Offered()
		{
			// Placed pieces are skipped because their Draggable is disabled; slots and other
			// draggables are skipped because they lack PuzzlePieceView.
			foreach (Draggable piece in Object.FindObjectsOfType<Draggable>())
			{
				if (piece.enabled && piece.GetComponent<PuzzlePieceView>() != null)
				{
					return piece.gameObject;
				}
			}
			// Null means the tray is empty, which ends the Solve loop.
			return null;
		}

		/// <summary>A finger drags the piece to the point and lets go there.</summary>
		private static void Drag(GameObject piece, Vector3 to)
		{
			// Uses GameBoardCamera.main rather than the field so the method stays static and Solve
			// can call it from the payoff tests.
			Camera camera = GameBoardCamera.main;
			EngineHost.TouchDown(0, camera.WorldToScreenPoint(piece.transform.position));
			EngineHost.Step();
			EngineHost.TouchMove(0, camera.WorldToScreenPoint(to));
			EngineHost.Step(2);
			EngineHost.TouchUp(0);
			// Two seconds let a missed piece fly back to the tray or a placed one settle before
			// the next drag.
			EngineHost.RunFor(2f);
		}

		private void Tap(Vector3 at)
		{
			EngineHost.TouchDown(0, camera.WorldToScreenPoint(at));
			EngineHost.Step();
			EngineHost.TouchUp(0);
			EngineHost.Step();
		}

		/// <summary>Drags each offered piece onto its own slot until none is left: the puzzle is done (the payoff tests solve theirs so too).</summary>
		internal static void Solve()
		{
			// At most ten drags, so a piece that never snaps cannot loop forever; Offered is asked
			// again each time because placing a piece offers the next.
			for (int i = 0; i < 10 && Offered() != null; i++)
			{
				GameObject piece = Offered();
				// Slots are found by name: the piece "lionfish" is dragged to "lionfishSlot".
				Drag(piece, GameObject.Find(piece.name + "Slot").transform.position);
			}
		}

		[Fact]
		public void DraggingEachPieceOntoItsSlotSolvesTheReefAndUnlocksItInTheOcean()
		{
			ToBoard("reef");
			Assert.Equal("lionfish", Offered().name);

			Solve();

			// With the touches removed, the reef reads as three pieces closing the first frame and
			// its group, then two pieces closing a second group, the puzzle and the payoff's
			// setup.
			events.RemoveAll(e => (GameBoardEvent)e == GameBoardEvent.PIECE_DOWN || (GameBoardEvent)e == GameBoardEvent.PIECE_UP);
			Assert.Equal(new object[] {
				GameBoardEvent.PIECE_COMPLETE, GameBoardEvent.PIECE_COMPLETE, GameBoardEvent.PIECE_COMPLETE,
				GameBoardEvent.FRAME_COMPLETE, GameBoardEvent.GROUP_COMPLETE,
				GameBoardEvent.PIECE_COMPLETE, GameBoardEvent.PIECE_COMPLETE, GameBoardEvent.GROUP_COMPLETE,
				GameBoardEvent.PUZZLE_COMPLETE, GameBoardEvent.PAYOUT_INIT }, events);
			Assert.NotNull(GameObject.Find("board.view/payoff.view"));
			Assert.True(AquariumSpaw.instance.GetShouldSpawn("reef"));
			Assert.False(AquariumSpaw.instance.GetShouldSpawn("orca"));
			Assert.Equal(0, EngineHost.ErrorCount);
			// The second frame shows the whole reef: the camera moved out to it.
			Assert.Equal(new Vector3(2048f, -1536f, -10f), camera.transform.position);
			// Five more seconds bring the payoff's start as the last event.
			EngineHost.RunFor(5f);
			Assert.Equal(GameBoardEvent.PAYOUT_START, events[events.Count - 1]);
		}

		[Fact]
		public void APieceDroppedAwayFromItsSlotGoesBackAndTheSecondMissShowsTheHint()
		{
			ToBoard("reef");
			GameObject lionfish = Offered();
			Vector3 tray = lionfish.transform.position;
			GameObject slot = GameObject.Find("lionfishSlot");
			// Two slots wait: the lionfish's and the next fish's.
			List<GameObject> others = new List<GameObject>();
			foreach (PuzzleSlotView waiting in Object.FindObjectsOfType<PuzzleSlotView>())
			{
				if (waiting.gameObject != slot)
				{
					others.Add(waiting.gameObject);
				}
			}
			Assert.Single(others);

			// A drop on the wrong slot counts as a miss just like a drop on empty water.
			Drag(lionfish, others[0].transform.position);
			Assert.Equal(new object[] { GameBoardEvent.PIECE_DOWN, GameBoardEvent.PIECE_RETURN, GameBoardEvent.PIECE_UP }, events);
			Assert.True(Vector3.Distance(tray, lionfish.transform.position) < 0.01f);
			// The slot's shader value stays 0 after one miss and becomes 1 after the second, which
			// is the hint.
			Assert.Equal(0f, slot.GetComponent<Renderer>().material.GetFloat("_OverrideTKColor"));

			Drag(lionfish, new Vector3(1800f, -1300f, 0f));
			// Index 4 is the second drag's return: its PIECE_DOWN is at 3, after the first drag's
			// three events.
			Assert.Equal(GameBoardEvent.PIECE_RETURN, events[4]);
			Assert.True(Vector3.Distance(tray, lionfish.transform.position) < 0.01f);
			Assert.Equal(1f, slot.GetComponent<Renderer>().material.GetFloat("_OverrideTKColor"));

			Drag(lionfish, slot.transform.position);
			// Index 7 follows the third drag's PIECE_DOWN at 6.
			Assert.Equal(GameBoardEvent.PIECE_COMPLETE, events[7]);
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		/// <summary>
		/// The developers' fast-forward places the submarine's inner group, whose last piece
		/// ends the group inside the frame, and hands the captain to the finger.
		/// </summary>
		[Fact]
		public void TheFastForwardGoesPastAGroupsEndAndTheFingerPlacesTheRest()
		{
			ToBoard("submarine", 0, 2);
			Assert.Equal("captain", Offered().name);

			Solve();

			// Only the finger's two placements are counted, since the pieces placed for the
			// fast-forward complete before the listeners exist.
			Assert.Equal(2, events.FindAll(e => (GameBoardEvent)e == GameBoardEvent.PIECE_COMPLETE).Count);
			Assert.Contains(GameBoardEvent.PUZZLE_COMPLETE, events);
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		[Fact]
		public void ADefaultFrameIndexFastForwardsTheBoardToThatFramesFirstPiece()
		{
			ToBoard("reef", 1);

			Assert.Equal("puffer_fish", Offered().name);
			Assert.Equal(new Vector3(2048f, -1536f, -10f), camera.transform.position);
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		[Fact]
		public void TappingTheReefFishOnTheBoardPlaysTheirAnimationsAndSounds()
		{
			ToBoard("reef");
			Solve();

			SmoothMoves.BoneAnimation puffer = Object.FindObjectOfType<pufferView>().anim;
			Assert.False(puffer.isPlaying);
			Tap(puffer.transform.position);
			Assert.True(puffer.isPlaying);
			Assert.Contains("pufferfish", sounds);

			tk2dSpriteAnimator clownfish = GameObject.Find("clownfish").GetComponent<tk2dSpriteAnimator>();
			Tap(clownfish.transform.Find("clownfish hitbox").position);
			Assert.True(clownfish.IsPlaying("clownfish swim"));
			Assert.Contains("clownfishid", sounds);
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		[Fact]
		public void TheConfigGivesNestedGroupsPiecesInTheirOrderAndDefaultsForWhatItLeavesOut()
		{
			EngineHost.Reset();
			// Only the config model is built here; no board or scene is involved.
			PuzzleVO orca = new PuzzleModel().GetPuzzle("orca");

			Assert.Equal("orca", orca.ID);
			Assert.Equal(new Color32(153, 153, 153, 255), orca.SlotColor);
			Assert.Equal((Color32)Color.black, orca.Backgrounds[0].color);
			Assert.Empty(orca.Foregrounds);
			Assert.Equal(5, orca.TotalPieces);
			PuzzleGroupVO whole = orca.Frames[0].Groups[0];
			Assert.Equal("orca interactive", whole.ID);
			Assert.Equal(1f, whole.Pieces[0].Delay);
			Assert.Equal(new[] { "orca top fin", "orca flippers prefab group", "orca blow hole" }, whole.Groups.ConvertAll(g => g.ID));
			PuzzleGroupVO flippers = whole.Groups[1];
			Assert.Equal(new[] { "back flipper", "front flipper" }, flippers.Pieces.ConvertAll(p => p.ID));
			PuzzlePieceVO fin = whole.Groups[0].Pieces[0];
			// These values are what the test expects for the fields the fin's config entry leaves
			// out.
			Assert.Equal(-1, fin.Order);
			Assert.Equal(0.5f, fin.Delay);
			Assert.False(fin.Pause || fin.Silent || fin.DirectToBoard || fin.Removeable);
			Assert.Equal(new Vector2(1000f, 400f), new Vector2(fin.X, fin.Y));
		}

		[Fact]
		public void AFrameOffersOrderedPiecesFirstWithAtMostFourSlotsWaiting()
		{
			EngineHost.Reset();
			PuzzleFrameVO herring = new PuzzleModel().GetPuzzle("herring").Frames[0];

			PuzzlePieceVO piece = herring.NextPiece();
			Assert.Equal("tail fin", piece.ID);
			Assert.Equal(4, herring.CurrentSlots.Count);
			List<string> offered = new List<string>();
			// Six is the most this frame is expected to offer; LastInFrame ends the loop earlier
			// if the frame runs out.
			while (piece != null && offered.Count < 6)
			{
				// The piece handed out is always the first of the waiting slots.
				Assert.Equal(piece.ID, herring.CurrentSlots[0].ID);
				Assert.InRange(herring.CurrentSlots.Count, 1, 4);
				offered.Add(piece.ID);
				piece = piece.LastInFrame ? null : herring.NextPiece();
			}

			Assert.Null(piece);
			offered.Sort();
			Assert.Equal(new[] { "botton fin", "front flipper", "gills", "scales", "tail fin", "top fin" }, offered);
		}

		[Fact]
		public void AWideScreenTakesTheWideConfigAndOtherScreensThePlainOne()
		{
			EngineHost.Reset();
			PuzzleModel puzzles = new PuzzleModel();

			// 1136x640 is close to 16:9 and takes the wide config, whose frame is 1152 high;
			// 960x640 and 1024x768 both fall back to the plain 1536.
			EngineHost.SetScreen(1136, 640);
			Assert.Equal(1152f, puzzles.GetPuzzle("octopus").Frames[0].Height);
			// 3:2 has no config of its own here: the plain one.
			EngineHost.SetScreen(960, 640);
			Assert.Equal(1536f, puzzles.GetPuzzle("octopus").Frames[0].Height);
			EngineHost.SetScreen(1024, 768);
			Assert.Equal(1536f, puzzles.GetPuzzle("octopus").Frames[0].Height);
		}
	}
}
