using System;
using System.Collections.Generic;
using UnityEngine;
using com.eltetro;
using Assets.scripts.core.utils;
using Assets.scripts.game.elements;
using Assets.scripts.game.view.aquarium;
using Assets.scripts.game.view.fishtray;

namespace Example
{
	/// <summary>
	/// The ocean of the "menu" scene: what the scene holds for the aquarium, its camera
	/// and the fish tray, and the prefabs and art the ocean's code loads. The scene's objects are
	/// placed in the order they wake in: the areas (Boundaries, FactsZones), the reef, the rocks
	/// to avoid, the water and the backdrop, the reef's hints, then the aquariumController, and
	/// only then the aquarium camera with its FingerCam (it reads the areas and the controller's
	/// schools as it wakes); the fish tray, the fish food and the parallax layers come last.
	/// </summary>
	public static partial class Scenes
	{
		private const float SeaLevel = 2500f;

		static partial void PlaceOcean(GameObject root)
		{
			RegisterOceanPrefabs();
			int aquarium = LayerMask.NameToLayer("aquarium");
			// The menu's view shows 2048 x 1536 whatever the screen (the size its art is made for), its
			// anchors at its corners: the fish tray then sits below the height a finger has to pass
			// to bring a creature out of it. It does not show the aquarium's layer.
			Transform menu = root.transform.Find("menu.mainCamera");
			float scale = 768f / menu.GetComponent<Camera>().orthographicSize;
			menu.GetComponent<Camera>().orthographicSize = 768f;
			menu.GetComponent<Camera>().cullingMask = ~(1 << aquarium);
			foreach (Transform anchor in menu)
			{
				anchor.localPosition = new Vector3(anchor.localPosition.x * scale, anchor.localPosition.y * scale, anchor.localPosition.z);
			}

			GameObject areas = AddChild(root, "aquarium.areas");
			Boundaries bounds = areas.AddComponent<Boundaries>();
			bounds.FishBounds = Area(areas, "fish", -1100f, -1000f, 2700f, 1900f);
			bounds.MammalsBounds = Area(areas, "mammals", -500f, -1500f, 11000f, 2400f);
			bounds.JelliesBounds = Area(areas, "jellies", 4500f, -5000f, 10500f, -2000f);
			bounds.SubmarineBounds = Area(areas, "submarine", -2000f, -12000f, 10500f, 2300f);
			bounds.DeppfishBounds = Area(areas, "deepfish", 4500f, -14500f, 10500f, -4000f);
			bounds.CameraBounds = Area(areas, "camera", -2500f, -13000f, 9500f, 4500f);
			bounds.CameraBounds16to9 = Area(areas, "camera16to9", -1400f, -13000f, 8500f, 4500f);
			bounds.CameraBounds3to2 = Area(areas, "camera3to2", -2000f, -13000f, 9000f, 4500f);
			FactsZones zones = areas.AddComponent<FactsZones>();
			zones.BeachBounds = Area(areas, "beach", -3500f, 1500f, 2000f, 6000f);
			zones.ReefBounds = Area(areas, "reef", -3500f, -1850f, 4350f, 1500f);
			zones.OceanBounds = Area(areas, "ocean", 2000f, -1850f, 12000f, 6000f);
			zones.DeepBounds = Area(areas, "deep", -3500f, -16000f, 12000f, -1850f);

			// The reef that a finished reef puzzle grows, with a plant that is not a sprite.
			GameObject reef = AddChild(root, "reef");
			reef.tag = "reef";
			reef.layer = aquarium;
			for (int i = 0; i < 3; i++)
			{
				GameObject coral = AddChild(reef, "coral" + i);
				coral.transform.position = new Vector3(-1000f + 700f * i, -900f, 100f);
				coral.AddComponent<tk2dSprite>().scale = new Vector3(400f, 300f, 1f);
			}
			AddChild(reef, "seagrass").transform.position = new Vector3(1200f, -950f, 100f);
			reef.AddComponent<PopUpSprites>();

			GameObject avoid = AddChild(root, "avoidlayer");
			GameObject rock = AddChild(avoid, "rock");
			rock.layer = LayerMask.NameToLayer("avoid");
			rock.transform.position = new Vector3(500f, -1300f, 0f);
			rock.AddComponent<BoxCollider>().size = new Vector3(9000f, 400f, 2000f);

			// The water surface at sea level, and the backdrop that takes the drags of the camera.
			GameObject water = AddChild(root, "Water");
			water.layer = aquarium;
			water.transform.position = new Vector3(4000f, SeaLevel - 60f, 0f);
			water.AddComponent<BoxCollider>().size = new Vector3(26000f, 120f, 10f);
			water.AddComponent<Water2D>();
			water.AddComponent<TriggerInputWave>();
			GameObject backdrop = AddChild(root, "aquarium.bg");
			backdrop.layer = aquarium;
			backdrop.transform.position = new Vector3(4000f, -5000f, 2900f);
			backdrop.AddComponent<BoxCollider>().size = new Vector3(40000f, 40000f, 1f);
			GameObject pier = AddChild(root, "boatignore");
			pier.transform.position = new Vector3(-2800f, SeaLevel, 0f);
			pier.AddComponent<BoxCollider>().size = new Vector3(800f, 300f, 100f);

			// The hints read whether the reef is looked at before the controller spawns it.
			GameObject hints = AddChild(root, "reef.hints");
			HintSystem hintSystem = hints.AddComponent<HintSystem>();
			hintSystem.HintPrefab = Prefab("aquarium/prefabs/hint", typeof(tk2dSprite));
			hintSystem.Objects = new List<GameObject> { reef.transform.GetChild(0).gameObject };
			hintSystem.ObjectsWithSmallOffset = new List<GameObject> { reef.transform.GetChild(1).gameObject };
			hintSystem.ObjectsWithBigOffset = new List<GameObject> { reef.transform.GetChild(2).gameObject };
			hintSystem.ObjectEel = reef.transform.GetChild(3).gameObject;

			GameObject view = AddChild(root, "aquarium.view");
			view.layer = aquarium;
			aquariumController controller = view.AddComponent<aquariumController>();
			controller.SmoothDolphinPrefab = Creature("aquarium/prefabs/dolphin", 500f, 250f, typeof(DolphinInteractionHint));
			controller.LargeSmoothDolphinPrefab = Creature("aquarium/prefabs/dolphinLarge", 700f, 350f, typeof(DolphinInteractionHint));
			controller.SmoothAnglerPrefab = Creature("aquarium/prefabs/angler", 300f, 200f);
			controller.SmoothTurtlePrefab = Creature("aquarium/prefabs/turtle", 400f, 300f);
			controller.SmoothPufferPrefab = Creature("aquarium/prefabs/puffer", 300f, 300f);
			controller.SmoothParrotfishPrefab = Creature("aquarium/prefabs/parrotfish", 300f, 200f, typeof(InputDetectable), typeof(directViewClick2DToolkit));
			controller.SmoothSeahorsePrefab = Creature("aquarium/prefabs/seahorse", 100f, 250f);
			controller.SmoothSealPrefab = Creature("aquarium/prefabs/seal", 500f, 250f);
			controller.SmoothSharkPrefab = Creature("aquarium/prefabs/shark", 800f, 300f);
			controller.SmoothViperPrefab = Creature("aquarium/prefabs/viperfish", 300f, 150f);
			controller.SmoothLanternPrefab = Creature("aquarium/prefabs/lanternfish", 250f, 150f);
			controller.SmoothDumboPrefab = Creature("aquarium/prefabs/dumbo", 300f, 300f);
			controller.SmoothOrcaPrefab = Creature("aquarium/prefabs/orca", 1200f, 500f);
			controller.SmoothRay = Creature("aquarium/prefabs/ray", 600f, 300f);
			controller.SpineDiverPrefab = Diver("aquarium/prefabs/marcodiver");
			controller.SpineDiverPrefab2 = Diver("aquarium/prefabs/piperdiver");
			controller.Octopus = OctopusPrefab();

			// The aquarium camera wakes after the areas and the controller; its input manager sits
			// on the camera itself, as Parallax and the water's wave take it for the camera's.
			GameObject camera = root.transform.Find("aquarium.camera").gameObject;
			camera.transform.SetAsLastSibling();
			Camera aquariumCamera = camera.GetComponent<Camera>();
			aquariumCamera.orthographicSize = 1536f;
			aquariumCamera.cullingMask = 1 << aquarium;
			camera.transform.position = new Vector3(1900f, 2766.755f, -2000f);
			camera.AddComponent<InputManager>();
			camera.AddComponent<FingerCam>();

			GameObject tray = AddChild(root, "fishtray");
			AddChild(tray, "mask.left");
			AddChild(tray, "mask.right");
			FishTrayView trayView = tray.AddComponent<FishTrayView>();
			trayView.HelpingHandPrefab = Prefab("fishtray/HelpingHand", typeof(tk2dSprite));

			GameObject food = AddChild(root, "fishfood");
			food.transform.position = new Vector3(-10000f, -10000f, 0f);
			AddChild(food, "food").AddComponent<ParticleSystem>();
			FishFood feeder = food.AddComponent<FishFood>();
			feeder.AquariumCamera = aquariumCamera;
			feeder.AquariumController = controller;

			foreach (float depth in new float[] { 0.1f, 0.3f })
			{
				GameObject layer = AddChild(root, "parallax" + depth);
				layer.layer = aquarium;
				layer.transform.position = new Vector3(4000f, 0f, 2000f - depth * 1000f);
				layer.AddComponent<Parallax>().offsetMultiplier = depth;
			}
		}

		/// <summary>An area between two markers, its top-left and bottom-right corners.</summary>
		private static BoundRectangle Area(GameObject parent, string name, float minX, float minY, float maxX, float maxY)
		{
			BoundRectangle area = new BoundRectangle();
			area.TopLeft = AddChild(parent, name + ".topLeft").transform;
			area.TopLeft.position = new Vector3(minX, maxY, 0f);
			area.BottomRight = AddChild(parent, name + ".bottomRight").transform;
			area.BottomRight.position = new Vector3(maxX, minY, 0f);
			return area;
		}

		/// <summary>
		/// A prefab among the scene's assets, with the given components; it is made once and found
		/// again when the scene loads again.
		/// </summary>
		private static GameObject Prefab(string path, params Type[] components)
		{
			GameObject prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
			if (prefab == null)
			{
				prefab = EngineHost.CreatePrefab(path);
				foreach (Type component in components)
				{
					prefab.AddComponent(component);
				}
			}
			return prefab;
		}

		/// <summary>An animated creature's prefab: its sprite and animator, and a box to touch.</summary>
		private static GameObject Creature(string path, float width, float height, params Type[] components)
		{
			if (Resources.Load(path, typeof(GameObject)) != null)
			{
				return Prefab(path);
			}
			GameObject prefab = Prefab(path, typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(BoxCollider));
			prefab.GetComponent<tk2dSprite>().scale = new Vector3(width, height, 1f);
			prefab.GetComponent<BoxCollider>().size = new Vector3(width, height, 10f);
			foreach (Type component in components)
			{
				prefab.AddComponent(component);
			}
			return prefab;
		}

		/// <summary>A diver's prefab: Diver_Side with its skeleton animation and animation names.</summary>
		private static GameObject Diver(string path)
		{
			if (Resources.Load(path, typeof(GameObject)) != null)
			{
				return Prefab(path);
			}
			GameObject prefab = EngineHost.CreatePrefab(path);
			prefab.AddComponent<BoxCollider>().size = new Vector3(300f, 200f, 10f);
			prefab.AddComponent<InputDetectable>();
			AddChild(prefab, "skeleton").AddComponent<SkeletonAnimation>();
			Diver_Side diver = prefab.AddComponent<Diver_Side>();
			diver.LeftSwim = "swim_left";
			diver.RightSwim = "swim_right";
			diver.LeftToRightTurn = "turn_left_right";
			diver.RightToLeftTurn = "turn_right_left";
			diver.LeftScare = "scare_left";
			diver.RightScare = "scare_right";
			diver.LeftLookSpecial = "look_left";
			diver.RightLookSpecial = "look_right";
			diver.LeftLand = "land_left";
			diver.RightLand = "land_right";
			diver.scareSound = "marcoscared";
			diver.interactSound = "click";
			diver.splashSoundFallIn = "splash";
			diver.splashSound = "splash";
			return prefab;
		}

		private static GameObject OctopusPrefab()
		{
			if (Resources.Load("aquarium/prefabs/octopus", typeof(GameObject)) != null)
			{
				return Prefab("aquarium/prefabs/octopus");
			}
			GameObject prefab = EngineHost.CreatePrefab("aquarium/prefabs/octopus");
			prefab.layer = LayerMask.NameToLayer("aquarium");
			prefab.AddComponent<BoxCollider>().size = new Vector3(400f, 400f, 10f);
			prefab.AddComponent<InputDetectable>();
			AddChild(prefab, "skeleton").AddComponent<SkeletonAnimation>();
			Octopus octopus = prefab.AddComponent<Octopus>();
			octopus.Idle = "idle";
			octopus.SleepToSwim = "sleep_to_swim";
			octopus.Swim = "swim";
			octopus.SwimToSleep = "swim_to_sleep";
			octopus.Turn = "turn";
			octopus.TapAnim = "tap";
			octopus.FXSand = AddChild(prefab, "sand").AddComponent<ParticleSystem>();
			octopus.FXInk = AddChild(prefab, "ink").AddComponent<ParticleSystem>();
			octopus.FXBubble = AddChild(prefab, "bubbles").AddComponent<ParticleSystem>();
			octopus.CirclePrefab = Prefab("aquarium/Circle");
			return prefab;
		}

		/// <summary>The prefabs the ocean's code loads from Resources by name.</summary>
		private static void RegisterOceanPrefabs()
		{
			if (Resources.Load("aquarium/boat", typeof(GameObject)) != null)
			{
				return;
			}
			foreach (string path in new string[] { "aquarium/sublight", "aquarium/AnglerLight", "aquarium/Circle", "aquarium/SwipeUpIndicator" })
			{
				AddChild(EngineHost.CreatePrefab(path), "sprite").AddComponent<tk2dSprite>();
			}
			Prefab("aquarium/SwipeUpIndicator").AddComponent<SwipeUpIndicator>();
			foreach (string path in new string[] { "aquarium/Fountain", "aquarium/submarine/subtrail", "aquarium/submarine/StartSplash",
				"aquarium/submarine/UnderwaterBubblesImpact", "aquarium/submarine/wind" })
			{
				EngineHost.CreatePrefab(path).AddComponent<ParticleSystem>();
			}
			for (int i = 0; i < 4; i++)
			{
				GameObject cloud = EngineHost.CreatePrefab("aquarium/clouds/cloud" + i);
				cloud.AddComponent<tk2dSprite>().scale = new Vector3(600f, 300f, 1f);
				cloud.AddComponent<CloudMovement>();
			}
			GameObject smoke = EngineHost.CreatePrefab("aquarium/smokeBoat");
			smoke.AddComponent<tk2dSprite>();
			smoke.AddComponent<SmokeView>().modifyLocationOverTime = new Vector3(0f, 5f, 0f);

			// The boat: its hull to touch, the engine's jet at the stern and the crew on deck.
			GameObject boat = EngineHost.CreatePrefab("aquarium/boat");
			boat.AddComponent<tk2dSprite>().scale = new Vector3(900f, 400f, 1f);
			boat.AddComponent<BoxCollider>().size = new Vector3(900f, 400f, 100f);
			Rigidbody body = boat.AddComponent<Rigidbody>();
			// The stand-in's physics has no water to hold the boat up: it keeps its height.
			body.useGravity = false;
			body.constraints = RigidbodyConstraints.FreezePositionY;
			body.drag = 2f;
			boat.AddComponent<InputDetectable>();
			GameObject engine = AddChild(boat, "engine");
			engine.layer = LayerMask.NameToLayer("aquarium");
			engine.transform.localPosition = new Vector3(-450f, -150f, -10f);
			engine.AddComponent<BoxCollider>().size = new Vector3(150f, 150f, 10f);
			engine.AddComponent<BoatEngineActivate>();
			AddChild(AddChild(boat, "deck"), "crew").AddComponent<BoatCrewJump>();
			boat.AddComponent<RotateOnWater>().maxAngle = 4f;
			Boat hull = boat.AddComponent<Boat>();
			hull.bubblePrefab = Prefab("aquarium/prefabs/boatBubble", typeof(tk2dSprite), typeof(PopBubble), typeof(SmokeView));
			hull.bubblePrefab.GetComponent<SmokeView>().modifyLocationOverTime = new Vector3(0f, 8f, 0f);

			GameObject alert = EngineHost.CreatePrefab("aquarium/UI/ClearOceanAlertPrefap");
			alert.AddComponent<tk2dSprite>();
			OceanClearAlertView alertView = alert.AddComponent<OceanClearAlertView>();
			alertView.ConfirmButton = AddChild(alert, "confirm");
			alertView.ConfirmButton.transform.localPosition = new Vector3(-150f, -100f, -1f);
			alertView.ConfirmButton.AddComponent<BoxCollider>().size = new Vector3(200f, 100f, 10f);
			alertView.CancelButton = AddChild(alert, "cancel");
			alertView.CancelButton.transform.localPosition = new Vector3(150f, -100f, -1f);
			alertView.CancelButton.AddComponent<BoxCollider>().size = new Vector3(200f, 100f, 10f);
			alert.AddComponent<PopupDialogAnimations>().enabled = false;
		}
	}
}
