// Engine stand-in: AudioListener (nothing is heard; keeps the global pause and volume the code sets).
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
		private static bool pauseValue;
		private static float volumeValue = 1f;

		/// <summary>Pauses all sound; kept as set (sources follow simulated time, which a paused game also stops).</summary>
		public static bool pause
		{
			get { return pauseValue; }
			set { pauseValue = value; }
		}

		public static float volume
		{
			get { return volumeValue; }
			set { volumeValue = value; }
		}
	}
}
