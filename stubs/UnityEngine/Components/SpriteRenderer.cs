// Engine stand-in: SpriteRenderer (nothing is drawn; keeps its sprite and colour; bounds from the sprite's size).
namespace UnityEngine
{
	public sealed class SpriteRenderer : Renderer
	{
		private Sprite spriteValue;
		private Color colorValue = Color.white;

		public Sprite sprite
		{
			get { return spriteValue; }
			set { spriteValue = value; }
		}

		public Color color
		{
			get { return colorValue; }
			set { colorValue = value; }
		}

		internal override bool TryGetLocalBounds(out Bounds local)
		{
			if (spriteValue != null)
			{
				local = spriteValue.bounds;
				return true;
			}
			return base.TryGetLocalBounds(out local);
		}
	}
}
