// Stand-in for the SmoothMoves bone-animation plug-in: a component that plays named clips for their length in simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	/// <summary>
	/// Plays one clip at a time, advanced by Time.deltaTime in Update, with a queue of clips that
	/// follow it. A clip the component does not know is created on demand with DefaultClipLength
	/// and the component's wrap mode (Once unless set). Once clips stop at their end (and rewind)
	/// and the first queued clip then starts; Loop and PingPong clips wrap around; ClampForever
	/// clips hold their last frame and keep playing. User triggers come from authored clip data,
	/// which the stand-in does not have, so none is raised. Nothing is drawn.
	/// </summary>
	public class BoneAnimation : MonoBehaviour, IEnumerable
	{
		public const float DefaultClipLength = 1f;
		public const string DefaultClipName = "default";

		// The clips, copied into a clone by Instantiate like authored data.
		[SerializeField]
		private List<AnimationStateSM> clips;
		[SerializeField]
		private WrapMode defaultWrapMode = WrapMode.Once;

		// Playback belongs to one component: a copy made by Instantiate starts still.
		[NonSerialized]
		private int runtimeOwner;
		[NonSerialized]
		private AnimationStateSM current;
		[NonSerialized]
		private List<AnimationStateSM> queue;
		[NonSerialized]
		private UserTriggerDelegate userTriggers;

		private void Awake()
		{
			EnsureRuntime();
		}

		private void Update()
		{
			EnsureRuntime();
			if (current == null)
			{
				return;
			}
			AnimationStateSM state = current;
			state.time += Time.deltaTime * state.speed;
			if (state.time < state.length)
			{
				return;
			}
			if (state.wrapMode == WrapMode.Loop || state.wrapMode == WrapMode.PingPong)
			{
				state.time = state.length > 0f ? state.time % state.length : 0f;
			}
			else if (state.wrapMode == WrapMode.ClampForever)
			{
				state.time = state.length;
			}
			else
			{
				state.time = 0f;
				current = null;
				StartNextQueued();
			}
		}

		/// <summary>
		/// Sets the wrap mode of every clip, and of the clips created later.
		/// </summary>
		public WrapMode wrapMode
		{
			get { return defaultWrapMode; }
			set
			{
				EnsureRuntime();
				defaultWrapMode = value;
				for (int i = 0; i < clips.Count; i++)
				{
					clips[i].wrapMode = value;
				}
			}
		}

		public bool isPlaying
		{
			get
			{
				EnsureRuntime();
				return current != null;
			}
		}

		public AnimationStateSM this[string clipName]
		{
			get
			{
				EnsureRuntime();
				return GetClip(clipName);
			}
		}

		public IEnumerator GetEnumerator()
		{
			EnsureRuntime();
			return clips.ToArray().GetEnumerator();
		}

		/// <summary>
		/// Plays the first clip (a clip named DefaultClipName when none is known).
		/// </summary>
		public void Play()
		{
			EnsureRuntime();
			Play(clips.Count > 0 ? clips[0].name : DefaultClipName);
		}

		/// <summary>
		/// Stops everything, clears the queue and plays the clip from its start.
		/// </summary>
		public void Play(string clipName)
		{
			EnsureRuntime();
			AnimationStateSM state = GetClip(clipName);
			StopAll();
			Begin(state);
		}

		public void CrossFade(string clipName)
		{
			Play(clipName);
		}

		public void CrossFade(string clipName, float fadeLength)
		{
			Play(clipName);
		}

		public void PlayQueued(string clipName)
		{
			PlayQueued(clipName, QueueMode.CompleteOthers);
		}

		/// <summary>
		/// PlayNow starts the clip at once in place of the playing one, keeping the queue;
		/// CompleteOthers starts it when nothing plays, else queues it behind the others.
		/// </summary>
		public void PlayQueued(string clipName, QueueMode queueMode)
		{
			EnsureRuntime();
			AnimationStateSM state = GetClip(clipName);
			if (queueMode == QueueMode.PlayNow || current == null)
			{
				if (current != null)
				{
					current.time = 0f;
				}
				Begin(state);
			}
			else
			{
				queue.Add(state);
			}
		}

		public void Stop()
		{
			EnsureRuntime();
			StopAll();
		}

		/// <summary>
		/// Stops the clip if it plays, rewinds it, and lets the next queued clip start.
		/// </summary>
		public void Stop(string clipName)
		{
			EnsureRuntime();
			AnimationStateSM state = FindClip(clipName);
			if (state == null)
			{
				return;
			}
			state.time = 0f;
			if (current == state)
			{
				current = null;
				StartNextQueued();
			}
		}

		public void Rewind()
		{
			EnsureRuntime();
			for (int i = 0; i < clips.Count; i++)
			{
				clips[i].time = 0f;
			}
		}

		public void RegisterUserTriggerDelegate(UserTriggerDelegate userTriggerDelegate)
		{
			EnsureRuntime();
			userTriggers += userTriggerDelegate;
		}

		public void UnregisterUserTriggerDelegate(UserTriggerDelegate userTriggerDelegate)
		{
			EnsureRuntime();
			userTriggers -= userTriggerDelegate;
		}

		private void Begin(AnimationStateSM state)
		{
			state.time = 0f;
			current = state;
		}

		private void StopAll()
		{
			if (current != null)
			{
				current.time = 0f;
			}
			current = null;
			queue.Clear();
		}

		private void StartNextQueued()
		{
			if (queue.Count == 0)
			{
				return;
			}
			AnimationStateSM next = queue[0];
			queue.RemoveAt(0);
			Begin(next);
		}

		private AnimationStateSM FindClip(string clipName)
		{
			for (int i = 0; i < clips.Count; i++)
			{
				if (clips[i].name == clipName)
				{
					return clips[i];
				}
			}
			return null;
		}

		private AnimationStateSM GetClip(string clipName)
		{
			if (clipName == null)
			{
				throw new ArgumentNullException("clipName");
			}
			AnimationStateSM state = FindClip(clipName);
			if (state == null)
			{
				state = new AnimationStateSM(clipName, DefaultClipLength, defaultWrapMode);
				clips.Add(state);
			}
			return state;
		}

		// Builds this component's own playback state the first time it is used, and again in a
		// copy made by Instantiate, which must not share the original's clips or queue.
		private void EnsureRuntime()
		{
			int id = GetInstanceID();
			if (runtimeOwner == id && clips != null && queue != null)
			{
				return;
			}
			List<AnimationStateSM> own = new List<AnimationStateSM>();
			if (clips != null)
			{
				for (int i = 0; i < clips.Count; i++)
				{
					own.Add(clips[i].CopyClip());
				}
			}
			clips = own;
			queue = new List<AnimationStateSM>();
			current = null;
			userTriggers = null;
			runtimeOwner = id;
		}
	}
}
