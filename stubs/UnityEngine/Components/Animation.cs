// Engine stand-in: the legacy Animation component and AnimationState (nothing moves; only the clip names are kept).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// One clip of an Animation. Clips are authored art: a state asked for by name is made on
	/// demand.
	/// </summary>
	public sealed class AnimationState
	{
		private readonly string nameValue;

		internal AnimationState(string name)
		{
			nameValue = name;
		}

		public string name
		{
			get { return nameValue; }
		}
	}

	/// <summary>
	/// The legacy animation player: a list of named clip states. The clip names are kept in an
	/// array that is replaced, never changed in place, so a copy made by Instantiate has the same
	/// clips.
	/// </summary>
	public sealed class Animation : Behaviour, IEnumerable
	{
		private const string DefaultClipName = "default";

		private WrapMode wrapModeValue = WrapMode.Default;
		private string[] clipNames = new string[0];
		[NonSerialized] private List<AnimationState> states;

		public WrapMode wrapMode
		{
			get { return wrapModeValue; }
			set { wrapModeValue = value; }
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

		/// <summary>Plays this clip (its state is made on demand).</summary>
		public bool Play(string animation)
		{
			State(animation);
			return true;
		}

		public void Stop()
		{
		}

		/// <summary>Stops this clip (its state is made on demand).</summary>
		public void Stop(string name)
		{
			State(name);
		}

		public IEnumerator GetEnumerator()
		{
			return States().ToArray().GetEnumerator();
		}

		private List<AnimationState> States()
		{
			if (states == null)
			{
				states = new List<AnimationState>();
				for (int i = 0; i < clipNames.Length; i++)
				{
					states.Add(new AnimationState(clipNames[i]));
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
			AnimationState made = new AnimationState(name);
			states.Add(made);
			string[] names = new string[clipNames.Length + 1];
			Array.Copy(clipNames, names, clipNames.Length);
			names[names.Length - 1] = name;
			clipNames = names;
			return made;
		}
	}
}
