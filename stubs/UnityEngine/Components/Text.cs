// Engine stand-in: UnityEngine.UI.Text (nothing is drawn; keeps its text and colour).
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		private string textValue = "";

		public virtual string text
		{
			get { return textValue; }
			set { textValue = value ?? ""; }
		}
	}
}
