using UnityEngine;
using com.eltetro;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The puzzle prefabs the board instantiates by path ("puzzles/&lt;id&gt;/backgrounds|pieces/..."),
		/// as the project ships them: the boat's background holding the boat's back ("BoatBack",
		/// hidden while the intro plays), and the reef fish that answer taps once placed: the puffer
		/// fish (its own touch puffs it up) and the clownfish (a touch on its hitbox reaches the board
		/// context, where its animator plays). Other pieces, groups and results are blank sprites.
		/// </summary>
		private static void RegisterPuzzleArt()
		{
			GameObject boatBackground = EngineHost.CreatePrefab("puzzles/boat/backgrounds/background0");
			AddChild(boatBackground, "BoatBack").AddComponent<tk2dSprite>();

			GameObject puffer = EngineHost.CreatePrefab("puzzles/reef/pieces/puffer_fish");
			puffer.AddComponent<BoxCollider>().size = new Vector3(400f, 300f, 10f);
			puffer.AddComponent<InputDetectable>();
			puffer.AddComponent<pufferView>().anim = puffer.AddComponent<SmoothMoves.BoneAnimation>();

			GameObject clownfish = EngineHost.CreatePrefab("puzzles/reef/pieces/clownfish");
			clownfish.AddComponent<tk2dSprite>();
			clownfish.AddComponent<tk2dSpriteAnimator>();
			animationPlay2DToolkit swim = clownfish.AddComponent<animationPlay2DToolkit>();
			swim.hitboxName = "clownfish hitbox";
			swim.myAnimationName = "clownfish swim";
			swim.playSound = true;
			swim.soundName = "clownfishid";
			GameObject hitbox = AddChild(clownfish, "clownfish hitbox");
			hitbox.AddComponent<BoxCollider>().size = new Vector3(300f, 200f, 10f);
			hitbox.AddComponent<InputDetectable>();
			hitbox.AddComponent<ClickableView>();
		}
	}
}
