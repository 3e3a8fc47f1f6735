// Engine stand-in: TextMesh (nothing is drawn; keeps its text and size, and gives its renderer an estimated text box).
namespace UnityEngine
{
	/// <summary>
	/// 3D text. Its MeshRenderer's bounds come from an estimate of the text box, anchored at the
	/// upper left as the engine's default: each line is one em high (characterSize x font size / 10)
	/// and each character 0.55 em wide, in the default 16-point font.
	/// </summary>
	public sealed class TextMesh : Component
	{
		private const float CharacterWidthInEm = 0.55f;
		// The size of the default font in points.
		private const float FontPoints = 16f;

		private string textValue = "";
		private float characterSizeValue = 1f;

		public string text
		{
			get { return textValue; }
			set { textValue = value; }
		}

		public float characterSize
		{
			get { return characterSizeValue; }
			set { characterSizeValue = value; }
		}

		// The estimated text box in the object's own space.
		internal Bounds LocalBounds()
		{
			float em = characterSizeValue * FontPoints * 0.1f;
			string[] lines = (textValue ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				if (line.Length > longest)
				{
					longest = line.Length;
				}
			}
			float width = longest * CharacterWidthInEm * em;
			float height = textValue != null && textValue.Length > 0 ? lines.Length * em : 0f;
			return new Bounds(new Vector3(width * 0.5f, -height * 0.5f, 0f), new Vector3(Mathf.Abs(width), Mathf.Abs(height), 0f));
		}
	}
}
