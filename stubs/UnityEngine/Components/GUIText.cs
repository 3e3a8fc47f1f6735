// Engine stand-in: the legacy screen-text layer (GUIElement, GUIText, GUILayer); nothing is drawn.
namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
	}

	/// <summary>Screen-space text; keeps the text, font and size the code sets.</summary>
	public sealed class GUIText : GUIElement
	{
		private string textValue = "";
		private Font fontValue;
		private int fontSizeValue;

		public string text
		{
			get { return textValue; }
			set { textValue = value; }
		}

		public Font font
		{
			get { return fontValue; }
			set { fontValue = value; }
		}

		/// <summary>0 means the font's own size.</summary>
		public int fontSize
		{
			get { return fontSizeValue; }
			set { fontSizeValue = value; }
		}
	}

	/// <summary>Lets a camera show GUIText; only added and looked up here.</summary>
	public sealed class GUILayer : Behaviour
	{
	}
}
