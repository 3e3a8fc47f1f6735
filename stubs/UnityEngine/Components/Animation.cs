// Engine stand-in: the legacy Animation component and AnimationState (nothing moves; states play for their length in simulated time).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// One clip of an Animation. Clips are authored art: a state asked for by name is made on
	/// demand with a length of 1 second. It plays from Play until its length (divided by |speed|)
	/// has passed in simulated time (Time.time); Loop, PingPong and ClampForever keep it playing
	/// until stopped.
	/// </summary>
	public sealed class AnimationState
	{
		private readonly Animation owner;
		private readonly string nameValue;
		private float lengthValue;
		private float speedValue = 1f;
		private WrapMode wrapModeValue = WrapMode.Default;
		private bool playing;
		private float startTime;
		private float stoppedTime;

		internal AnimationState(Animation owner, string name, float length)
		{
			this.owner = owner;
			nameValue = name;
			lengthValue = length;
		}

		public string name
		{
			get { return nameValue; }
		}

		/// <summary>Seconds (1 by default); a host or test may set the length of authored art.</summary>
		public float length
		{
			get { return lengthValue; }
			set
			{
				lengthValue = value;
				owner.LengthChanged(nameValue, value);
			}
		}

		public float speed
		{
			get { return speedValue; }
			set
			{
				float position = time;
				speedValue = value;
				time = position;
			}
		}

		/// <summary>Default follows the Animation's wrapMode.</summary>
		public WrapMode wrapMode
		{
			get { return wrapModeValue; }
			set { wrapModeValue = value; }
		}

		/// <summary>True while the state plays; setting it plays or stops the state.</summary>
		public bool enabled
		{
			get { return IsPlaying; }
			set
			{
				if (value)
				{
					Play();
				}
				else
				{
					Stop();
				}
			}
		}

		/// <summary>Seconds of the clip played (speed applied).</summary>
		public float time
		{
			get { return playing ? (Time.time - startTime) * speedValue : stoppedTime; }
			set
			{
				if (playing)
				{
					startTime = speedValue != 0f ? Time.time - value / speedValue : Time.time;
				}
				else
				{
					stoppedTime = value;
				}
			}
		}

		internal WrapMode EffectiveWrapMode
		{
			get { return wrapModeValue != WrapMode.Default ? wrapModeValue : owner.wrapMode; }
		}

		internal bool IsPlaying
		{
			get
			{
				if (!playing)
				{
					return false;
				}
				WrapMode mode = EffectiveWrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || speedValue == 0f)
				{
					return true;
				}
				if (Math.Abs(time) < lengthValue)
				{
					return true;
				}
				playing = false;
				stoppedTime = 0f;
				return false;
			}
		}

		internal void Play()
		{
			playing = true;
			startTime = Time.time - (speedValue != 0f ? stoppedTime / speedValue : 0f);
			stoppedTime = 0f;
		}

		internal void Stop()
		{
			playing = false;
			stoppedTime = 0f;
		}
	}

	/// <summary>
	/// The legacy animation player: a list of named clip states. The clip names and lengths are
	/// kept in arrays that are replaced, never changed in place, so a copy made by Instantiate has
	/// the same clips and its own play state.
	/// </summary>
	public sealed class Animation : Behaviour, IEnumerable
	{
		/// <summary>Length in seconds of a clip state made on demand.</summary>
		public const float DefaultClipLength = 1f;
		private const string DefaultClipName = "default";

		private WrapMode wrapModeValue = WrapMode.Default;
		private string[] clipNames = new string[0];
		private float[] clipLengths = new float[0];
		[NonSerialized] private List<AnimationState> states;

		public WrapMode wrapMode
		{
			get { return wrapModeValue; }
			set { wrapModeValue = value; }
		}

		/// <summary>The state of the clip with this name, made on demand (1 s long).</summary>
		public AnimationState this[string name]
		{
			get { return State(name); }
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in States())
				{
					if (state.IsPlaying)
					{
						return true;
					}
				}
				return false;
			}
		}

		public int GetClipCount()
		{
			return States().Count;
		}

		/// <summary>Plays the default clip (the first one; one named "default" is made if there are none).</summary>
		public bool Play()
		{
			List<AnimationState> list = States();
			return Play(list.Count > 0 ? list[0].name : DefaultClipName);
		}

		/// <summary>Stops the other clips and plays this one from the start.</summary>
		public bool Play(string animation)
		{
			AnimationState target = State(animation);
			foreach (AnimationState state in States())
			{
				if (!ReferenceEquals(state, target))
				{
					state.Stop();
				}
			}
			target.Stop();
			target.Play();
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState state in States())
			{
				state.Stop();
			}
		}

		public void Stop(string name)
		{
			State(name).Stop();
		}

		public bool IsPlaying(string name)
		{
			foreach (AnimationState state in States())
			{
				if (state.name == name)
				{
					return state.IsPlaying;
				}
			}
			return false;
		}

		public IEnumerator GetEnumerator()
		{
			return States().ToArray().GetEnumerator();
		}

		// Keeps a length set on a state in the clip list, so copies get it too.
		internal void LengthChanged(string name, float length)
		{
			int index = Array.IndexOf(clipNames, name);
			if (index >= 0)
			{
				float[] lengths = (float[])clipLengths.Clone();
				lengths[index] = length;
				clipLengths = lengths;
			}
		}

		private List<AnimationState> States()
		{
			if (states == null)
			{
				states = new List<AnimationState>();
				for (int i = 0; i < clipNames.Length; i++)
				{
					states.Add(new AnimationState(this, clipNames[i], clipLengths[i]));
				}
			}
			return states;
		}

		private AnimationState State(string name)
		{
			if (name == null)
			{
				name = "";
			}
			foreach (AnimationState state in States())
			{
				if (state.name == name)
				{
					return state;
				}
			}
			AnimationState made = new AnimationState(this, name, DefaultClipLength);
			states.Add(made);
			string[] names = new string[clipNames.Length + 1];
			float[] lengths = new float[clipLengths.Length + 1];
			Array.Copy(clipNames, names, clipNames.Length);
			Array.Copy(clipLengths, lengths, clipLengths.Length);
			names[names.Length - 1] = name;
			lengths[lengths.Length - 1] = DefaultClipLength;
			clipNames = names;
			clipLengths = lengths;
			return made;
		}
	}
}
