// Engine stand-in: AudioSource (nothing is heard; a source plays its clip for the clip's length in simulated time).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A sound player. isPlaying is true after Play() until the clip's length (divided by |pitch|
	/// when pitch is not 0) has passed in simulated time (Time.time), or forever when loop is set;
	/// Stop() ends it; a source without a clip does not play. PlayOneShot clips count as playing
	/// until they end, and Stop() cuts them too. Everything is worked out from the recorded start
	/// time whenever it is read.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		private AudioClip clipValue;
		private float volumeValue = 1f;
		private float pitchValue = 1f;
		private bool loopValue;

		[NonSerialized] private bool playing;
		[NonSerialized] private AudioClip playingClip;
		[NonSerialized] private float playStart;
		[NonSerialized] private List<float> oneShotEnds;

		public AudioClip clip
		{
			get { return clipValue; }
			set { clipValue = value; }
		}

		public float volume
		{
			get { return volumeValue; }
			set { volumeValue = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return pitchValue; }
			set { pitchValue = value; }
		}

		public bool loop
		{
			get { return loopValue; }
			set { loopValue = value; }
		}

		public bool isPlaying
		{
			get { return ClipPlaying() || OneShotsPlaying(); }
		}

		/// <summary>Plays the clip from the start.</summary>
		public void Play()
		{
			playing = false;
			if (clipValue == null)
			{
				return;
			}
			playing = true;
			playingClip = clipValue;
			playStart = Time.time;
		}

		public void Stop()
		{
			playing = false;
			oneShotEnds = null;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		/// <summary>Plays the clip once beside the source's own clip; it counts as playing until its length has passed.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
			{
				Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
				return;
			}
			List<float> ends = oneShotEnds != null ? new List<float>(oneShotEnds) : new List<float>();
			ends.Add(pitchValue != 0f ? Time.time + clip.length / Math.Abs(pitchValue) : float.PositiveInfinity);
			oneShotEnds = ends;
		}

		private float Elapsed()
		{
			return Time.time - playStart;
		}

		private bool ClipPlaying()
		{
			if (!playing || playingClip == null)
			{
				return false;
			}
			if (loopValue || pitchValue == 0f)
			{
				return true;
			}
			if (Elapsed() < playingClip.length / Math.Abs(pitchValue))
			{
				return true;
			}
			playing = false;
			return false;
		}

		private bool OneShotsPlaying()
		{
			if (oneShotEnds == null)
			{
				return false;
			}
			foreach (float end in oneShotEnds)
			{
				if (Time.time < end)
				{
					return true;
				}
			}
			return false;
		}
	}
}
