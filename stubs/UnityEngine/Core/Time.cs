// Engine stand-in: simulated time; the host's Step advances it, never the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		private static float timeValue;
		private static float unscaledTimeValue;
		private static float deltaTimeValue;
		private static float levelLoadTime;
		private static int frames;
		private static float scale = 1f;

		public static float time
		{
			get { return timeValue; }
		}

		public static float unscaledTime
		{
			get { return unscaledTimeValue; }
		}

		public static float deltaTime
		{
			get { return deltaTimeValue; }
		}

		public static float smoothDeltaTime
		{
			get { return deltaTimeValue; }
		}

		/// <summary>
		/// Ignores set values and scales the host's step by timeScale; Unity keeps the set value
		/// and leaves it unscaled.
		/// </summary>
		public static float fixedDeltaTime
		{
			get { return EngineHost.FixedTimeStep * scale; }
			set { }
		}

		public static float maximumDeltaTime
		{
			get { return 1f / 3f; }
			set { }
		}

		public static float realtimeSinceStartup
		{
			get { return unscaledTimeValue; }
		}

		public static float timeSinceLevelLoad
		{
			get { return timeValue - levelLoadTime; }
		}

		public static int frameCount
		{
			get { return frames; }
		}

		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}

		internal static void Advance(float step)
		{
			frames++;
			deltaTimeValue = step * scale;
			timeValue += deltaTimeValue;
			unscaledTimeValue += step;
		}

		internal static void LevelLoaded()
		{
			levelLoadTime = timeValue;
		}

		internal static void ResetClock()
		{
			timeValue = 0f;
			unscaledTimeValue = 0f;
			deltaTimeValue = 0f;
			levelLoadTime = 0f;
			frames = 0;
			scale = 1f;
		}
	}
}
