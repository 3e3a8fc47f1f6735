// Engine stand-in: Gizmos and GUI.Box (editor and debug drawing; nothing is drawn).
namespace UnityEngine
{
	public static class Gizmos
	{
		private static Color colorValue = Color.white;

		public static Color color
		{
			get { return colorValue; }
			set { colorValue = value; }
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}
	}

	public class GUI
	{
		public static void Box(Rect position, string text)
		{
		}
	}
}
