// Engine stand-in: Texture and RenderTexture (nothing is drawn; a texture keeps its size and sampling settings).
namespace UnityEngine
{
	public class Texture : Object
	{
		/// <summary>Size in pixels of a blank art placeholder (Resources) that no file describes.</summary>
		internal const int PlaceholderSize = 100;

		internal int widthValue;
		internal int heightValue;
		private TextureWrapMode wrapModeValue = TextureWrapMode.Repeat;

		// A blank texture (Resources placeholder): 100 x 100 pixels.
		internal Texture()
		{
			widthValue = PlaceholderSize;
			heightValue = PlaceholderSize;
		}

		internal Texture(int width, int height)
		{
			widthValue = width;
			heightValue = height;
		}

		public virtual int width
		{
			get { return widthValue; }
		}

		public virtual int height
		{
			get { return heightValue; }
		}

		public TextureWrapMode wrapMode
		{
			get { return wrapModeValue; }
			set { wrapModeValue = value; }
		}
	}

	/// <summary>A render target; only handed to OnRenderImage and Graphics.Blit here.</summary>
	public class RenderTexture : Texture
	{
		internal RenderTexture()
		{
		}
	}

	public static class Graphics
	{
		/// <summary>Copies a texture through a material on the graphics card; nothing to do here.</summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}
}
