// Engine stand-in: AudioListener (nothing is heard; keeps the global pause the code sets).
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
		private static bool pauseValue;

		/// <summary>Pauses all sound; kept as set (sources follow simulated time, which a paused game also stops).</summary>
		public static bool pause
		{
			get { return pauseValue; }
			set { pauseValue = value; }
		}
	}
}
