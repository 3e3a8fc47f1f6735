// Engine stand-in: AudioClip (nothing is heard; a clip is a named length of blank sound).
namespace UnityEngine
{
	/// <summary>A sound clip. Art is blank here: a clip lasts 1 second unless a host or test sets another length.</summary>
	public sealed class AudioClip : Object
	{
		private float lengthValue = 1f;

		public AudioClip()
		{
			name = "";
		}

		/// <summary>Seconds; 1 by default. The setter is for hosts and tests (the engine's is read-only).</summary>
		public float length
		{
			get { return lengthValue; }
			set { lengthValue = value; }
		}
	}
}
