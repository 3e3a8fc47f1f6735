using UnityEngine;

namespace Game.Tests
{
	/// <summary>A finger on the device's screen, frame by frame.</summary>
	public static class Finger
	{
		/// <summary>A finger down at from, moved to to over the given frames, then lifted (a tap with no frames).</summary>
		public static void Drag(Vector2 from, Vector2 to, int frames = 20)
		{
			EngineHost.TouchDown(0, from);
			EngineHost.Step();
			for (int i = 1; i <= frames; i++)
			{
				EngineHost.TouchMove(0, Vector2.Lerp(from, to, (float)i / frames));
				EngineHost.Step();
			}
			EngineHost.TouchUp(0);
			EngineHost.Step();
		}

		/// <summary>A finger taps the object where the camera shows it.</summary>
		public static void Tap(Camera camera, GameObject target)
		{
			Vector2 point = camera.WorldToScreenPoint(target.transform.position);
			Drag(point, point, 0);
		}
	}
}
