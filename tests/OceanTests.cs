/*
 * Tests the ocean of the menu scene. Each test starts a fresh game through Boot and taps Play on
 * the title. It then acts through touches on the aquarium and menu cameras, through the
 * cross-context and main dispatchers, or through the spawner singleton AquariumSpaw.instance.
 * ToOcean starts and plays; Revisit goes to the reef puzzle's board and back, so the ocean is
 * shown again with what the spawner marked; DragFromTray opens the fish tray and drags an icon
 * into the water. Screen points come from the camera that draws an object, world points from the
 * aquarium camera. Most tests end by checking that the engine logged no error.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.eltetro;
using Assets.scripts;
using Assets.scripts.game.service;
using Assets.scripts.game.view.aquarium;
using Xunit;

namespace Game.Tests
{
	/// <summary>The ocean of the menu scene, entered from the title.</summary>
	public class OceanTests : System.IDisposable
	{
		/// <summary>
		/// IsEditor is a static switch one test turns on; setting it back after each test keeps the
		/// other tests out of editor mode.
		/// </summary>
		public void Dispose()
		{
			EngineHost.IsEditor = false;
		}

		/// <summary>Starts the game and taps Play on the title: the ocean fills and shows.</summary>
		private static aquariumController ToOcean()
		{
			Boot.Start();
			EngineHost.RunFor(4f);
			return Play();
		}

		private static aquariumController Play()
		{
			// Drops the analytics logged before Play, so asserts see only the ocean's events.
			Prime31.FlurryAnalytics.loggedEvents.Clear();
			TitleScreenTests.Press("play.button");
			EngineHost.RunFor(2f);
			return Object.FindObjectOfType<aquariumController>();
		}

		/// <summary>From the ocean to the reef puzzle's board (where it is finished when asked) and back.</summary>
		private static aquariumController Revisit(bool finishReef = false)
		{
			// Leaving for the board and asking for the menu again shows the ocean anew; the tests
			// use this to make the spawner's marks appear.
			GameScene.crossContextDispatcher.Dispatch(MainEvent.SHOW_PUZZLE, AquariumSpaw.PuzzleReef);
			EngineHost.RunFor(1.5f);
			if (finishReef)
			{
				// Finishing is done by sending PUZZLE_COMPLETE with the reef id on the board
				// view's dispatcher.
				GameBoardEventData finished = new GameBoardEventData();
				finished.puzzleId = AquariumSpaw.PuzzleReef;
				GameObject.Find("board.view").GetComponent<GameBoardView>().dispatcher.Dispatch(GameBoardEvent.PUZZLE_COMPLETE, finished);
			}
			GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.SHOW_GAME_MENU);
			EngineHost.RunFor(1.5f);
			return Object.FindObjectOfType<aquariumController>();
		}

		/// <summary>Drags the view from the beach down to the reef (the camera goes 2000 lower).</summary>
		private static void ToReef()
		{
			Finger.Drag(new Vector2(500f, 200f), new Vector2(500f, 600f));
			EngineHost.RunFor(1.5f);
		}

		private static Vector3 InWater(Vector2 screen)
		{
			return GameObject.Find("aquarium.camera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
		}

		private static School School(aquariumController ocean, string name)
		{
			// Find gives null when no school has that tag name.
			return ocean.SchoolManager.Schools.Find(s => s.TagName == name);
		}

		private static Vector2 OnScreen(string camera, Vector3 position)
		{
			return GameObject.Find(camera).GetComponent<Camera>().WorldToScreenPoint(position);
		}

		private static void OpenTray()
		{
			// The tray button is drawn by the menu's camera, so its screen point comes from that
			// camera and not from the aquarium's.
			Vector2 button = OnScreen("menu.mainCamera", GameObject.Find("fishtray/tray.button").transform.position);
			Finger.Drag(button, button, 0);
			EngineHost.RunFor(1f);
		}

		/// <summary>Opens the fish tray and drags the named icon of the zone's tray up into the water.</summary>
		private static void DragFromTray(string icon)
		{
			OpenTray();
			Vector2 from = OnScreen("menu.mainCamera", GameObject.Find(icon).transform.position);
			// A 300 pixel drag upward takes the icon out of the tray into the water.
			Finger.Drag(from, from + new Vector2(0f, 300f));
			EngineHost.RunFor(0.5f);
		}

		[Fact]
		public void EnteringTheOceanFillsItAndDraggingTheViewPansToTheOpenSea()
		{
			aquariumController ocean = ToOcean();
			FingerCam view = GameObject.Find("aquarium.camera").GetComponent<FingerCam>();
			List<object> zones = new List<object>();
			view.OnZoneChanged += () => zones.Add(view.CurrentZone);

			// A first entry fills the ocean with a fixed set: 15 herring, 2 of one angelfish, 3
			// dragons, three jelly schools and one dumbo.
			Assert.Equal(15, School(ocean, Fishes.Herring).Group.Count);
			Assert.Equal(2, School(ocean, Fishes.Angel3).Group.Count);
			Assert.Equal(3, School(ocean, Fishes.Dragon).Group.Count);
			Assert.Equal(3, ocean.SchoolManager.Schools.Count(s => s.TagName.StartsWith(Fishes.Jelly)));
			Assert.Single(School(ocean, Fishes.Dumbo).Group);
			Assert.Equal(FactsZone.Beach, view.CurrentZone);
			// The ocean's music plays at the volume the menu asks for.
			Assert.Equal(0.1f, GameObject.Find("SoundFX").transform.Find("highlife2").GetComponent<AudioSource>().volume);

			// A 300 pixel drag to the left pans the view right to x between 3500 and 5000, the
			// open sea, and the zone change event fires once, with Ocean.
			Finger.Drag(new Vector2(700f, 500f), new Vector2(400f, 500f));
			EngineHost.RunFor(1f);

			Assert.InRange(view.transform.position.x, 3500f, 5000f);
			Assert.Equal(new object[] { FactsZone.Ocean }, zones);
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		[Fact]
		public void ATapOnTheWaterSplashesWhereItIsAndATapBelowItDoesNot()
		{
			ToOcean();
			List<string> sounds = new List<string>();
			GameScene.MAIN.contextDispatcher.AddListener(SoundEvent.PLAY, e => sounds.Add(((SoundEventData)e.data).SoundID));
			// A point 3000 left of the Water object's centre, where a tap lands on the surface;
			// 200 pixels lower it is below the surface and gives no splash.
			Vector2 water = OnScreen("aquarium.camera", GameObject.Find("Water").transform.position + new Vector3(-3000f, 0f, 0f));
			Finger.Drag(water, water, 0);
			// One more frame before checking the sounds heard.
			EngineHost.Step();
			Assert.Contains("splash", sounds);

			sounds.Clear();
			Vector2 below = water + new Vector2(0f, -200f);
			Finger.Drag(below, below, 0);
			EngineHost.Step();
			Assert.DoesNotContain("splash", sounds);
		}

		[Fact]
		public void HerringDraggedFromTheTrayIntoTheWaterComeAsASchool()
		{
			aquariumController ocean = ToOcean();
			// The view is panned to the open sea first, since the herring icon is in that zone's
			// tray.
			Finger.Drag(new Vector2(700f, 500f), new Vector2(400f, 500f));
			EngineHost.RunFor(1f);

			DragFromTray("tray.ocean/herring");

			List<GameObject> herring = School(ocean, Fishes.Herring).Group;
			// Trace: 15 herring at the start plus 7 from the tray make 22; index 15 is the first
			// one added, and it is on the aquarium layer.
			Assert.Equal(22, herring.Count);
			Assert.Equal(LayerMask.NameToLayer("aquarium"), herring[15].layer);
			Assert.True(Prime31.FlurryAnalytics.loggedEvents.Exists(e => e.name == "Used tray item Fish (herring)"));
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		[Fact]
		public void ADolphinHeldAndSwipedUpJumps()
		{
			ToOcean();
			// The orca puzzle is marked and the ocean shown again before the dolphin is dragged
			// from the open sea's tray.
			AquariumSpaw.instance.SetShouldSpawn(AquariumSpaw.PuzzleOrca);
			Revisit();
			EngineHost.RunFor(8f);
			Finger.Drag(new Vector2(700f, 500f), new Vector2(400f, 500f));
			EngineHost.RunFor(1f);
			DragFromTray("tray.ocean/" + Fishes.Dolphin);
			SmoothDolphin dolphin = Object.FindObjectOfType<SmoothDolphin>();
			EngineHost.RunFor(2f);

			Vector2 at = OnScreen("aquarium.camera", dolphin.transform.position);
			EngineHost.TouchDown(0, at);
			// The dolphin is held for two frames, then the finger moves up 60 pixels a frame for
			// four frames, 240 in all, and lifts; that swipe puts the dolphin in its charge mode.
			EngineHost.Step(2);
			for (int i = 1; i <= 4; i++)
			{
				EngineHost.TouchMove(0, at + new Vector2(0f, 60f * i));
				EngineHost.Step();
			}
			EngineHost.TouchUp(0);
			EngineHost.Step();

			Assert.Equal(dolphin.ModeCharge, dolphin.Mode);
			Assert.True(Prime31.FlurryAnalytics.loggedEvents.Exists(e => e.name == "Dolphin Jump Triggered"));
		}

		[Fact]
		public void FoodHeldOverTheReefDrawsAReefSchoolToItInFront()
		{
			aquariumController ocean = ToOcean();
			ToReef();
			OpenTray();
			Vector2 from = OnScreen("menu.mainCamera", GameObject.Find("tray.reef/fishfood").transform.position);
			Vector2 food = new Vector2(512f, 500f);
			// The food goes from the reef tray toward screen point (512, 500); each frame is
			// stepped before the finger moves, and the finger stays down through the next second.
			EngineHost.TouchDown(0, from);
			for (int i = 1; i <= 20; i++)
			{
				EngineHost.Step();
				EngineHost.TouchMove(0, Vector2.Lerp(from, food, i / 20f));
			}
			EngineHost.RunFor(1f);

			// The food falls 150 below the finger; the school is sent 200 below the food.
			Vector3 target = GameObject.Find("food").transform.position + new Vector3(0f, -200f, 0f);
			// Trace: the food sits 150 below the finger and the target 200 below the food, so the
			// target raised by 350 must lie within 100 of the finger's point in the water.
			Assert.InRange(Vector2.Distance(InWater(food), target + new Vector3(0f, 350f, 0f)), 0f, 100f);
			// The fed school is the one whose leader's target lies within 100 of that point.
			School fed = ocean.SchoolManager.Schools.Find(s => s.Leader != null && Vector2.Distance(s.Leader.Target, target) < 100f);
			Assert.Contains(fed.TagName, Fishes.FishNames);
			Assert.Equal(-550f, fed.Leader.AddReefOffset);
			EngineHost.TouchUp(0);
			EngineHost.RunFor(1f);
			// Once the finger lifts, the food object is still found but moved away to x -10000.
			Assert.Equal(-10000f, GameObject.Find("fishfood").transform.position.x);
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		[Fact]
		public void AFishHeldLeadsItsSchoolAfterTheFingerAndATapMakesItDart()
		{
			aquariumController ocean = ToOcean();
			ToReef();
			Fish fish = School(ocean, Fishes.Butterfly1).Group[0].GetComponent<Fish>();
			Vector2 at = OnScreen("aquarium.camera", fish.transform.position);

			EngineHost.TouchDown(0, at);
			// The finger stays on the fish for 0.2 seconds before moving, then the fish is the
			// leader under control.
			EngineHost.RunFor(0.2f);
			EngineHost.TouchMove(0, new Vector2(512f, 400f));
			EngineHost.Step(2);

			Assert.Same(fish, ocean.SchoolManager.CurrentControlledLeader);
			// The view follows a little (the fish is near an edge), so the finger's spot moves too.
			Assert.InRange(Vector2.Distance(InWater(new Vector2(512f, 400f)), fish.Target), 0f, 100f);
			EngineHost.TouchUp(0);
			EngineHost.Step();
			// Lifting the finger ends the control.
			Assert.Null(ocean.SchoolManager.CurrentControlledLeader);

			// After 30 frames a tap on the fish puts it in ModeContract.
			EngineHost.Step(30);
			at = OnScreen("aquarium.camera", fish.transform.position);
			Finger.Drag(at, at, 0);
			Assert.Equal(Fish.ModeContract, fish.Mode);
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		[Fact]
		public void AfterTheReefPuzzleTheViewGoesToTheGrownReefAndItsHintsShowForTwentySeconds()
		{
			ToOcean();
			aquariumController ocean = Revisit(true);
			Transform view = GameObject.Find("aquarium.camera").transform;

			// After the finished reef puzzle the view is placed at (-500, -700), over the grown
			// reef, and a turtle school is there.
			Assert.Equal(new Vector2(-500f, -700f), (Vector2)view.position);
			Assert.Contains(ocean.SchoolManager.Schools, s => s.TagName.StartsWith(Fishes.Turtle));
			// No hints at first; after one second four hint sprites show, and 24 seconds in all
			// removes them and leaves no look needed at the reef.
			Assert.DoesNotContain(Object.FindObjectsOfType<tk2dSprite>(), h => h.name == "hint(Clone)");
			EngineHost.RunFor(1f);
			Assert.Equal(4, Object.FindObjectsOfType<tk2dSprite>().Count(h => h.name == "hint(Clone)"));
			EngineHost.RunFor(23f);
			Assert.DoesNotContain(Object.FindObjectsOfType<tk2dSprite>(), h => h.name == "hint(Clone)");
			Assert.False(AquariumSpaw.instance.GetLookOntoThis("reef"));
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		[Fact]
		public void TapsOnTheTrayMakeNoCreatureAndEveryFourthBringsTheHelpingHand()
		{
			aquariumController ocean = ToOcean();
			OpenTray();
			Vector2 icon = OnScreen("menu.mainCamera", GameObject.Find("tray.reef/fish_angel4").transform.position);
			for (int i = 0; i < 3; i++)
			{
				// Three taps on the angelfish icon bring no hand; the fourth brings HelpingHand,
				// and that kind still has 2 fish, so taps add none.
				Finger.Drag(icon, icon, 0);
			}
			EngineHost.RunFor(0.5f);
			Assert.Null(GameObject.Find("HelpingHand(Clone)"));

			Finger.Drag(icon, icon, 0);
			EngineHost.RunFor(0.5f);
			Assert.NotNull(GameObject.Find("HelpingHand(Clone)"));
			Assert.Equal(2, School(ocean, Fishes.Angel4).Group.Count);
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		[Fact]
		public void WithSaveOceanOnTheAddedFishAndTheBoatsPlaceComeBackAfterTheAppIsQuit()
		{
			Boot.Start();
			EngineHost.RunFor(4f);
			// In the parents' corner the save toggle turns on keeping the ocean; Escape closes the
			// corner before Play is tapped.
			TitleScreenTests.OpenParentsCorner();
			TitleScreenTests.Press("settings.tap");
			TitleScreenTests.Press("save.toggle");
			EngineHost.PressKey(KeyCode.Escape);
			EngineHost.RunFor(0.5f);
			Play();
			// One angelfish is added from the reef tray and the boat is marked to spawn, so both
			// have something to restore after the restart.
			DragFromTray("tray.reef/fish_angel3");
			// As a finished boat puzzle marks it.
			AquariumSpaw.instance.SetShouldSpawn(AquariumSpaw.PuzzleBoat);
			Vector3 boat = Revisit().Boat.transform.position;
			// The boat a finished puzzle brings drops in above the sea, not at the sea's default place.
			Assert.Equal(new Vector3(2500f, 5500f, -10f), boat);
			// Quit ends this launch; Restart begins a new one on the same data folder, so only
			// what the game saved carries over.
			EngineHost.Quit();

			Boot.Restart();
			EngineHost.RunFor(4f);
			aquariumController ocean = Play();

			// The 2 angelfish of the start plus the dragged one make 3, and the boat comes back at
			// the same place.
			Assert.Equal(3, School(ocean, Fishes.Angel3).Group.Count);
			Assert.Equal(boat, ocean.Boat.transform.position);
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		[Fact]
		public void ACreaturePastTheCapOfItsKindLetsTheOldestSwimAway()
		{
			aquariumController ocean = ToOcean();
			List<GameObject> herring = School(ocean, Fishes.Herring).Group;
			GameObject first = herring[0];
			// Trace: 15 herring plus 16 new would make 31; the cap keeps 30, so the first herring
			// leaves the group and is set to ModeKillingMyself.
			for (int i = 0; i < 16; i++)
			{
				ocean.CreateAnimal(Fishes.Herring);
			}
			Assert.Equal(30, herring.Count);
			Assert.DoesNotContain(first, herring);
			Assert.Equal(Fish.ModeKillingMyself, first.GetComponent<Fish>().Mode);

			// Creatures that swim alone have a school each: one puffer at most.
			ocean.CreateAnimal(Fishes.Puffer);
			ocean.CreateAnimal(Fishes.Puffer);
			// Two puffer requests leave a single puffer school.
			Assert.Single(ocean.SchoolManager.Schools, s => s.TagName.StartsWith(Fishes.Puffer));

			// One diver of each kind: the older one swims away.
			GameObject diver = ocean.CreateAnimal(Fishes.Diver);
			ocean.CreateAnimal(Fishes.Diver);
			EngineHost.RunFor(0.5f);
			// Half a second later the first diver has been destroyed.
			Assert.True(diver == null);
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		[Fact]
		public void TheViewIsInTheFirstZoneThatHoldsItAndOutsideEveryZoneTheTrayStays()
		{
			ToOcean();
			FingerCam view = GameObject.Find("aquarium.camera").GetComponent<FingerCam>();

			// Over the reef's slope the reef's area and the open sea's overlap: the reef comes first.
			view.ForceMoveTo(new Vector3(3000f, 0f, -2000f), Vector2.zero, 0f);
			EngineHost.Step();
			Assert.Equal(FactsZone.Reef, view.CurrentZone);

			// x 20000 lies outside every zone: CurrentZone is None and opening the tray still
			// shows the reef's tray.
			view.ForceMoveTo(new Vector3(20000f, 0f, -2000f), Vector2.zero, 0f);
			EngineHost.Step();
			Assert.Equal(FactsZone.None, view.CurrentZone);
			OpenTray();
			Assert.NotNull(GameObject.Find("tray.reef"));
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		[Fact]
		public void OnlyTheLatestFinishedPuzzleIsLookedAtAndItsSpawnEndsTheLook()
		{
			ToOcean();
			AquariumSpaw spawn = AquariumSpaw.instance;
			// Marking the orca and then the sub leaves only the latest, the sub, to be looked at,
			// so the orca needs no look.
			spawn.SetShouldSpawn(AquariumSpaw.PuzzleOrca);
			spawn.SetShouldSpawn(AquariumSpaw.PuzzleSub);
			Assert.False(spawn.GetLookOntoThis(AquariumSpaw.PuzzleOrca));

			aquariumController ocean = Revisit();

			// After the revisit the view is at x 5500; the orca school and the submarine are both
			// there, no look is pending, and the orca stays marked to spawn but no longer as new.
			Assert.Equal(5500f, GameObject.Find("aquarium.camera").transform.position.x);
			Assert.Contains(ocean.SchoolManager.Schools, s => s.TagName.StartsWith(Fishes.Orca));
			Assert.True(ocean.SubMarine.activeSelf);
			Assert.False(spawn.IsThereAnyLookingRequired());
			Assert.True(spawn.GetShouldSpawn(AquariumSpaw.PuzzleOrca));
			Assert.False(spawn.GetNewSpawn(AquariumSpaw.PuzzleOrca));
			Assert.Equal(0, EngineHost.ErrorCount);
		}

		[Fact]
		public void ClearingTheOceanInTheEditorEmptiesItAndLocksTheUnlockedCreaturesAgain()
		{
			// Editor mode is on before the start; Dispose turns it off again.
			EngineHost.IsEditor = true;
			ToOcean();
			AquariumSpaw.instance.SetShouldSpawn(AquariumSpaw.PuzzleBoat);
			aquariumController ocean = Revisit();
			Assert.True(ocean.Boat.activeSelf);

			// The clear button opens an alert; its confirm empties the ocean, hides the boat and
			// takes back the boat's spawn mark within four seconds.
			Vector2 clear = OnScreen("menu.mainCamera", GameObject.Find("button.clear").transform.position);
			Finger.Drag(clear, clear, 0);
			EngineHost.RunFor(0.5f);
			Vector2 confirm = OnScreen("menu.mainCamera", GameObject.Find("ClearOcean.alert/confirm").transform.position);
			Finger.Drag(confirm, confirm, 0);
			EngineHost.RunFor(4f);

			Assert.Empty(ocean.SchoolManager.Schools);
			Assert.False(ocean.Boat.activeSelf);
			Assert.False(AquariumSpaw.instance.GetShouldSpawn(AquariumSpaw.PuzzleBoat));
			Assert.Null(GameObject.Find("ClearOcean.alert"));
			Assert.Equal(0, EngineHost.ErrorCount);
		}
	
		[Fact]
		public void TheBoatBlowsItsHornWhenHeldAndOnATapPuffsSmokeAndItsCrewJumpsAndLandsAgain()
		{
			ToOcean();
			AquariumSpaw.instance.SetShouldSpawn(AquariumSpaw.PuzzleBoat);
			GameObject boat = Revisit().Boat;
			List<string> sounds = new List<string>();
			GameScene.MAIN.contextDispatcher.AddListener(SoundEvent.PLAY, e => sounds.Add(((SoundEventData)e.data).SoundID));
			// The boat came down from the sky and stays there (the stand-in has no water to hold it
			// up): look up, then hold it and bring it down, at most 1000 at a time.
			Finger.Drag(new Vector2(500f, 600f), new Vector2(500f, 200f));
			EngineHost.RunFor(1f);
			// Trace: the boat starts at y 5500; each hold of 0.6 seconds with a 250 pixel move
			// down brings it at most 1000 lower, so after two it is near 3500, and a hold blows
			// the horn.
			for (int i = 0; i < 2; i++)
			{
				Vector2 held = OnScreen("aquarium.camera", boat.transform.position);
				EngineHost.TouchDown(0, held);
				EngineHost.RunFor(0.6f);
				EngineHost.TouchMove(0, held + new Vector2(0f, -250f));
				EngineHost.Step();
				EngineHost.TouchUp(0);
				EngineHost.RunFor(1f);
			}
			Assert.Contains("boatshiphorn", sounds);
			Assert.InRange(boat.transform.position.y, 3499f, 3501f);

			Vector2 at = OnScreen("aquarium.camera", boat.transform.position);
			// A tap plays jumpCrew and puts three smoke clones under the boat's parent; 1.5
			// seconds later the crew is back at local position zero.
			Finger.Drag(at, at, 0);
			EngineHost.RunFor(0.5f);
			Assert.Contains("jumpCrew", sounds);
			Assert.Equal(3, boat.transform.parent.Cast<Transform>().Count(t => t.name == "smokeBoat(Clone)"));
			EngineHost.RunFor(1.5f);
			Assert.Equal(Vector3.zero, boat.transform.Find("deck/crew").localPosition);
			Assert.Equal(0, EngineHost.ErrorCount);
		}
	}
}
