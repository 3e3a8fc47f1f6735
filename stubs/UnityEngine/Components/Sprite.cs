// Engine stand-in: Sprite (nothing is drawn; a sprite is a rectangle of a texture with a pivot and a pixel density).
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		private Rect rectValue;
		private Vector2 pivotPixels;
		private float pixelsPerUnitValue;
		private Vector4 borderValue;

		// Blank art (Resources placeholder): 100 x 100 pixels at 100 pixels per unit, pivot in the centre.
		internal Sprite()
		{
			rectValue = new Rect(0f, 0f, Texture.PlaceholderSize, Texture.PlaceholderSize);
			pivotPixels = new Vector2(Texture.PlaceholderSize * 0.5f, Texture.PlaceholderSize * 0.5f);
			pixelsPerUnitValue = 100f;
			borderValue = Vector4.zero;
			name = "";
		}

		/// <summary>A sprite showing `rect` (pixels) of the texture; pivot is relative to the rect (0..1).</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite sprite = new Sprite();
			sprite.rectValue = rect;
			sprite.pivotPixels = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			sprite.pixelsPerUnitValue = pixelsPerUnit;
			return sprite;
		}

		/// <summary>Position and size in the texture, in pixels.</summary>
		public Rect rect
		{
			get { return rectValue; }
		}

		public float pixelsPerUnit
		{
			get { return pixelsPerUnitValue; }
		}

		/// <summary>Nine-slice borders in pixels (left, bottom, right, top).</summary>
		public Vector4 border
		{
			get { return borderValue; }
		}

		/// <summary>Bounds in the sprite's own space: the rect scaled by pixelsPerUnit, around the pivot.</summary>
		public Bounds bounds
		{
			get
			{
				float ppu = pixelsPerUnitValue != 0f ? pixelsPerUnitValue : 100f;
				Vector3 size = new Vector3(rectValue.width / ppu, rectValue.height / ppu, 0f);
				Vector3 center = new Vector3((rectValue.width * 0.5f - pivotPixels.x) / ppu, (rectValue.height * 0.5f - pivotPixels.y) / ppu, 0f);
				return new Bounds(center, size);
			}
		}
	}
}
