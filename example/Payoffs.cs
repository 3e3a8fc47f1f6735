using System.Collections.Generic;
using UnityEngine;
using com.eltetro;

namespace Example
{
	/// <summary>
	/// The payoffs after a puzzle. A menu puzzle's preload scene holds its payoff view switched off
	/// (InitPayoffCommand switches it on when the puzzle is done), with the payoff's parts of the
	/// puzzle's last group (the boat, the submarine). The puzzles outside the menu (dumbo, deep,
	/// sink, baby) have no preload scene: their payoff view comes with their background's prefab.
	/// Also the prefabs (art) the payoffs load by name.
	/// </summary>
	public static partial class Scenes
	{
		static partial void PlacePayoffPreload(string name)
		{
			if (name == GameScene.reefPreload.id)
			{
				HeldPayoff("reef.payoff").AddComponent<PayoffReefView>();
			}
			else if (name == GameScene.BoatPreload.id)
			{
				HeldPayoff("boat.payoff").AddComponent<PayoffBoatView>();
				PlaceBoat();
			}
			else if (name == GameScene.submarinePreload.id)
			{
				HeldPayoff("submarine.payoff").AddComponent<PayoffSubmarineView>();
				PlaceSubmarine();
			}
		}

		/// <summary>A root object of the preload scene, switched off until the payoff.</summary>
		private static GameObject HeldPayoff(string name)
		{
			GameObject payoff = new GameObject(name);
			payoff.SetActive(false);
			return payoff;
		}

		/// <summary>
		/// The puzzle's group as its preload scene holds it, tagged for the board: the puzzle's own
		/// art when this load placed it (it has no payoff part T yet), else a blank group.
		/// </summary>
		private static GameObject PreloadGroup<T>(string name, Vector3 position, Vector3 size) where T : Component
		{
			GameObject group = GameObject.Find(name);
			if (group == null || group.GetComponent<T>() != null)
			{
				group = new GameObject(name);
				group.tag = "PreloadItem";
				group.transform.position = position;
				group.AddComponent<tk2dSprite>().scale = size;
			}
			return group;
		}

		/// <summary>
		/// The boat ("boat complete group", the boat puzzle's last group): dragged up and let go it
		/// leaps, its passengers jump when it lands, and pressing it starts the race. It floats on
		/// the race's water right of the finished boat, seen in the last frame and clear of every
		/// slot of the board (only puzzle pieces meet those).
		/// </summary>
		private static void PlaceBoat()
		{
			GameObject boat = PreloadGroup<BoatView>("boat complete group", new Vector3(3000f, -900f, 0f), new Vector3(500f, 300f, 1f));
			boat.AddComponent<BoxCollider>().size = new Vector3(500f, 300f, 400f);
			Rigidbody body = boat.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.drag = 5f;
			boat.AddComponent<BoatDraggable>();
			foreach (string passenger in new string[] { "lildudes", "bird0", "bird1", "pinkgirl", "skipper", "eggman" })
			{
				PayoffSprite(passenger, boat, new Vector3(60f, 80f, 1f)).AddComponent<BoatCharacterView>();
			}
			boat.AddComponent<BoatView>();
			// A cloud drifting at the race's speed.
			GameObject cloud = PayoffSprite("cloud", new GameObject("clouds"), new Vector3(400f, 200f, 1f));
			cloud.transform.position = new Vector3(1500f, 0f, 50f);
			AddChild(cloud, "rain").AddComponent<ParticleSystem>();
			cloud.AddComponent<CloudView>();
		}

		/// <summary>The submarine ("last group", the submarine puzzle's last group), steered by the finger in the cave.</summary>
		private static void PlaceSubmarine()
		{
			GameObject sub = PreloadGroup<SubView>("last group", new Vector3(1000f, -1500f, 0f), new Vector3(400f, 200f, 1f));
			BoxCollider hull = sub.AddComponent<BoxCollider>();
			hull.size = new Vector3(400f, 200f, 400f);
			hull.enabled = false;
			Rigidbody body = sub.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.mass = 5000f;
			body.drag = 10f;
			sub.AddComponent<InputDetectable>();
			sub.AddComponent<SubView>();
		}

		/// <summary>The payoffs' prefabs and the puzzle art they rely on, as the build holds them.</summary>
		public static void RegisterPayoffPrefabs()
		{
			foreach (string game in new string[] { "boat", "reef", "submarine" })
			{
				ScoreText(EngineHost.CreatePrefab("payoffs/prefab/" + game + "/scoreHud"));
				ScoreText(EngineHost.CreatePrefab("payoffs/prefab/" + game + "/scoreboardPopup"));
			}
			RegisterReefPrefabs();
			RegisterBoatPrefabs();
			RegisterSubmarinePrefabs();
			RegisterDumboPrefabs();
			RegisterBoardPayoffs();
		}

		/// <summary>The reef: sharks (their left and right art, a trigger that takes taps), the octopus they swim at, the ink.</summary>
		private static void RegisterReefPrefabs()
		{
			GameObject shark = EngineHost.CreatePrefab("payoffs/prefab/reef/shark");
			Trigger(shark, new Vector3(200f, 100f, 400f));
			shark.AddComponent<InputDetectable>();
			shark.AddComponent<SharkView>();
			foreach (string side in new string[] { "right", "left" })
			{
				GameObject body = PayoffSprite("shark_" + side, shark, new Vector3(200f, 100f, 1f));
				PayoffSprite("flipper_" + side, body, new Vector3(40f, 30f, 1f));
				PayoffSprite("tail_" + side, body, new Vector3(60f, 60f, 1f));
			}
			GameObject octopus = EngineHost.CreatePrefab("payoffs/prefab/reef/octopus");
			SphereCollider reach = octopus.AddComponent<SphereCollider>();
			reach.radius = 80f;
			reach.isTrigger = true;
			octopus.AddComponent<Rigidbody>().isKinematic = true;
			octopus.AddComponent<OctopusView>();
			foreach (string part in new string[] { "eye_back", "eyes_open", "eyes_close" })
			{
				PayoffSprite(part, octopus, new Vector3(80f, 40f, 1f));
			}
			EngineHost.CreatePrefab("payoffs/prefab/reef/ink").AddComponent<tk2dSprite>().scale = new Vector3(200f, 200f, 1f);
		}

		/// <summary>
		/// The boat race: islands, the bubble (also the submarine's coin), the finish lines (also the
		/// submarine's), the horn's smoke, the hint; and the boat puzzle's water ("foreground0", parked below the
		/// screen until the race) and its background with the boat's back half.
		/// </summary>
		private static void RegisterBoatPrefabs()
		{
			for (int i = 0; i < 4; i++)
			{
				GameObject island = EngineHost.CreatePrefab("payoffs/prefab/boat/island" + i);
				island.AddComponent<tk2dSprite>().scale = new Vector3(600f + 100f * i, 300f, 1f);
				island.AddComponent<IslandView>();
			}
			GameObject bubble = EngineHost.CreatePrefab("payoffs/prefab/boat/bubble");
			Trigger(bubble, new Vector3(150f, 150f, 400f));
			PayoffSprite("bubbleObject", bubble, new Vector3(150f, 150f, 1f));
			AddChild(bubble, "stars").AddComponent<ParticleSystem>();
			bubble.AddComponent<BubbleView>();
			foreach (string game in new string[] { "boat", "submarine" })
			{
				GameObject finish = EngineHost.CreatePrefab("payoffs/prefab/" + game + "/finishline");
				finish.AddComponent<tk2dSprite>().scale = new Vector3(100f, 1500f, 1f);
				finish.AddComponent<FinishlineView>();
			}
			SmokeView smoke = EngineHost.CreatePrefab("payoffs/prefab/boat/smoke").AddComponent<SmokeView>();
			smoke.gameObject.AddComponent<tk2dSprite>().scale = new Vector3(150f, 150f, 1f);
			smoke.modifyLocationOverTime = new Vector3(0f, 3f, 0f);
			smoke.destroyAtY = 3000f;
			EngineHost.CreatePrefab("payoffs/prefab/boat/hint").AddComponent<tk2dSprite>().scale = new Vector3(100f, 300f, 1f);

			GameObject water = EngineHost.CreatePrefab("puzzles/boat/foregrounds/foreground0");
			BoxCollider surface = water.AddComponent<BoxCollider>();
			surface.size = new Vector3(8000f, 400f, 400f);
			surface.enabled = false;
			Water2DView level = water.AddComponent<Water2DView>();
			level.yPos = -1300f;
			level.yOffScreen = -6000f;
			GameObject background = EngineHost.CreatePrefab("puzzles/boat/backgrounds/background0");
			background.AddComponent<tk2dSprite>().scale = new Vector3(2048f, 1536f, 1f);
			AddChild(background, "BoatBack");
		}

		/// <summary>The cave dive: the jelly that paints, the puzzle's background the sub dives past.</summary>
		private static void RegisterSubmarinePrefabs()
		{
			GameObject jelly = EngineHost.CreatePrefab("puzzles/submarine/pieces/jelly static 1");
			jelly.AddComponent<tk2dSprite>().scale = new Vector3(200f, 250f, 1f);
			jelly.AddComponent<SphereCollider>().radius = 125f;
			jelly.GetComponent<SphereCollider>().enabled = false;
			jelly.AddComponent<Rigidbody>().useGravity = false;
			jelly.AddComponent<InputDetectable>();
			JellyfishView view = jelly.AddComponent<JellyfishView>();
			view.colorMaterial = new List<Material>() { new Material(Shader.Find("Particles/Additive")) };
			view.colorMaterial[0].name = "jelly paint";
			view.speed = 1f;
			view.dir = 1;
			view.maxY = 60f;
			EngineHost.CreatePrefab("puzzles/submarine/backgrounds/background0").AddComponent<tk2dSprite>().scale = new Vector3(4096f, 3072f, 1f);
		}

		/// <summary>The dumbo quiz: the grey slot, the eight coloured characters, the walls of the free play.</summary>
		private static void RegisterDumboPrefabs()
		{
			for (int i = -1; i < 8; i++)
			{
				GameObject character = EngineHost.CreatePrefab("payoffs/prefab/dumbo/character" + (i < 0 ? "" : " " + i));
				character.AddComponent<tk2dSprite>().scale = new Vector3(300f, 300f, 1f);
				character.AddComponent<BoxCollider>().size = new Vector3(300f, 300f, 400f);
				character.AddComponent<Rigidbody>();
				character.AddComponent<tk2dSpriteAnimator>();
				character.AddComponent<Draggable>();
				PayoffSprite("Eyes", character, new Vector3(150f, 60f, 1f));
				AddChild(character, "Particle System").AddComponent<ParticleSystem>();
				AddChild(character, "star").AddComponent<ParticleSystem>();
				character.AddComponent<DumboView>();
			}
			GameObject wall = EngineHost.CreatePrefab("payoffs/prefab/wall");
			wall.AddComponent<BoxCollider>();
			wall.AddComponent<Rigidbody>().isKinematic = true;
		}

		/// <summary>
		/// The puzzles outside the menu hold their payoff view in their background: the dumbo quiz,
		/// the deep glow grid (with the aquarium's camera and avoid layer its creatures look for),
		/// the sink (its water "foreground0") and the baby orca's mother (the whale piece).
		/// </summary>
		private static void RegisterBoardPayoffs()
		{
			EngineHost.CreatePrefab("puzzles/dumbo/backgrounds/background0").AddComponent<PayoffDumboView>();
			GameObject deep = EngineHost.CreatePrefab("puzzles/deep/backgrounds/background0");
			AddChild(deep, "aquarium.camera").AddComponent<Camera>().enabled = false;
			AddChild(deep, "avoidlayer");
			deep.AddComponent<PayoffDeepView>();
			EngineHost.CreatePrefab("puzzles/sink/backgrounds/background0").AddComponent<PayoffSinkView>();
			GameObject sinkWater = EngineHost.CreatePrefab("puzzles/sink/foregrounds/foreground0");
			sinkWater.AddComponent<BoxCollider>().size = new Vector3(4000f, 400f, 400f);
			sinkWater.GetComponent<BoxCollider>().enabled = false;
			EngineHost.CreatePrefab("puzzles/baby/backgrounds/background0").AddComponent<PayoffBabyView>();
			EngineHost.CreatePrefab("puzzles/baby/pieces/static parent").AddComponent<tk2dSprite>().scale = new Vector3(1200f, 500f, 1f);
		}

		/// <summary>The "guitext" child with the GUIText a score HUD or popup shows.</summary>
		private static void ScoreText(GameObject prefab)
		{
			AddChild(prefab, "guitext").AddComponent<GUIText>();
		}

		private static void Trigger(GameObject owner, Vector3 size)
		{
			BoxCollider box = owner.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = true;
		}

		/// <summary>A blank sprite of the given size (its sprite scale).</summary>
		private static GameObject PayoffSprite(string name, GameObject parent, Vector3 size)
		{
			GameObject part = AddChild(parent, name);
			part.AddComponent<tk2dSprite>().scale = size;
			return part;
		}
	}
}
