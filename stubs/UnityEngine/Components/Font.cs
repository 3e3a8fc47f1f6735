// Engine stand-in: Font (nothing is drawn; a font is a named object).
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Font()
		{
			name = "";
		}
	}
}
