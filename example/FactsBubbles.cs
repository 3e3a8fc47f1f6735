using UnityEngine;
using com.eltetro;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The facts bubbles' spawner in the ocean, with its bubble prefab: the bubble with its touch
		/// box on the aquarium's layer, its fact picture and its bubble animation.
		/// </summary>
		static partial void PlaceFactsBubbles(GameObject root)
		{
			GameObject bubble = Resources.Load("aquarium/FactsBubble", typeof(GameObject)) as GameObject;
			if (bubble == null)
			{
				bubble = Prefab("aquarium/FactsBubble", typeof(InputDetectable), typeof(BoxCollider));
				bubble.layer = LayerMask.NameToLayer("aquarium");
				bubble.GetComponent<BoxCollider>().size = new Vector3(300f, 300f, 10f);
				GameObject image = new GameObject("image");
				image.transform.parent = bubble.transform;
				FactsBubble facts = bubble.AddComponent<FactsBubble>();
				facts.FactsImage = image.AddComponent<tk2dSprite>();
				facts.BubbleAnimationPrefab = Prefab("aquarium/FactsBubbleAnimation", typeof(MeshRenderer), typeof(SmoothMoves.BoneAnimation)).GetComponent<SmoothMoves.BoneAnimation>();
			}
			AddChild(root, "facts").AddComponent<FactsBubbleSpawner>().FactsBubblePrefab = bubble;
		}
	}
}
