// Engine stand-in: UnityEngine.UI.Image (nothing is drawn; keeps its sprite and colour).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		private Sprite spriteValue;

		public Sprite sprite
		{
			get { return spriteValue; }
			set { spriteValue = value; }
		}
	}
}
