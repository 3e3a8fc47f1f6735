// Stand-in for the Spine runtime: the animation state (tracks of playing and queued animations) and its track entries.
using System;
using System.Collections.Generic;

namespace Spine
{
	public delegate void StartEndDelegate(AnimationState state, int trackIndex);
	public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
	public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

	/// <summary>
	/// One animation set or queued on a track.
	/// </summary>
	public class TrackEntry
	{
		// Read as fields by the game code, as the runtime of its era allowed inside one assembly.
		internal Animation animation;
		internal bool loop;
		internal float delay;
		internal float time;
		internal int completions;
		internal TrackEntry next;

		public event StartEndDelegate Start;
		public event StartEndDelegate End;
		public event CompleteDelegate Complete;

		internal TrackEntry(Animation animation, bool loop)
		{
			this.animation = animation;
			this.loop = loop;
		}

		internal void OnStart(AnimationState state, int trackIndex)
		{
			if (Start != null)
			{
				Start(state, trackIndex);
			}
		}

		internal void OnEnd(AnimationState state, int trackIndex)
		{
			if (End != null)
			{
				End(state, trackIndex);
			}
		}

		internal void OnComplete(AnimationState state, int trackIndex, int loopCount)
		{
			if (Complete != null)
			{
				Complete(state, trackIndex, loopCount);
			}
		}
	}

	/// <summary>
	/// Tracks of animations advanced by Update. An entry plays for its animation's duration:
	/// a looping entry raises Complete at the end of each loop; a non-looping one raises Complete
	/// and then End at its end and leaves the track, unless a queued entry follows, which starts
	/// (Start) once the time of the one before reaches its delay. Setting an animation ends
	/// (End) the one it replaces and drops what was queued behind it. Entry handlers run before
	/// the state's own. No timeline Event is raised, as no authored timelines exist.
	/// </summary>
	public class AnimationState
	{
		private AnimationStateData data;
		private List<TrackEntry> tracks = new List<TrackEntry>();
		private float timeScale = 1f;

		public event StartEndDelegate Start;
		public event StartEndDelegate End;
		public event CompleteDelegate Complete;
		public event EventDelegate Event;

		public AnimationState(AnimationStateData data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			this.data = data;
		}

		public AnimationStateData Data
		{
			get { return data; }
		}

		public float TimeScale
		{
			get { return timeScale; }
			set { timeScale = value; }
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			if (trackIndex < 0 || trackIndex >= tracks.Count)
			{
				return null;
			}
			return tracks[trackIndex];
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry(FindAnimation(animationName), loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		/// <summary>
		/// Queues an animation after the last entry of the track. A delay of zero or less counts
		/// from the end of that entry's first pass; on an empty track the entry starts at once.
		/// </summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry entry = new TrackEntry(FindAnimation(animationName), loop);
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null)
			{
				entry.delay = 0f;
				SetCurrent(trackIndex, entry);
				return entry;
			}
			while (last.next != null)
			{
				last = last.next;
			}
			if (delay <= 0f)
			{
				delay += last.animation.duration;
				if (delay < 0f)
				{
					delay = 0f;
				}
			}
			entry.delay = delay;
			last.next = entry;
			return entry;
		}

		public void Update(float delta)
		{
			delta *= timeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry entry = tracks[i];
				if (entry == null)
				{
					continue;
				}
				entry.time += delta;
				Advance(i, entry);
			}
		}

		// Raises what the entry's time has reached, then moves on to the queued entry or ends the
		// track. Handlers may set other animations on the track; the walk stops when they do.
		private void Advance(int trackIndex, TrackEntry entry)
		{
			while (entry != null && tracks[trackIndex] == entry)
			{
				float duration = entry.animation.duration;
				int due;
				if (entry.loop)
				{
					due = duration > 0f ? (int)(entry.time / duration) : entry.completions + 1;
				}
				else
				{
					due = entry.time >= duration ? 1 : 0;
				}
				while (entry.completions < due && tracks[trackIndex] == entry)
				{
					entry.completions++;
					RaiseComplete(trackIndex, entry, entry.completions);
				}
				if (tracks[trackIndex] != entry)
				{
					return;
				}
				TrackEntry next = entry.next;
				if (next != null)
				{
					if (entry.time < next.delay)
					{
						return;
					}
					next.time = entry.time - next.delay;
					SetCurrent(trackIndex, next, false);
					entry = next;
					continue;
				}
				if (!entry.loop && entry.completions > 0)
				{
					tracks[trackIndex] = null;
					RaiseEnd(trackIndex, entry);
				}
				return;
			}
		}

		private void SetCurrent(int trackIndex, TrackEntry entry)
		{
			SetCurrent(trackIndex, entry, true);
		}

		private void SetCurrent(int trackIndex, TrackEntry entry, bool startFromZero)
		{
			while (tracks.Count <= trackIndex)
			{
				tracks.Add(null);
			}
			TrackEntry old = tracks[trackIndex];
			if (startFromZero)
			{
				entry.time = 0f;
			}
			entry.completions = 0;
			tracks[trackIndex] = entry;
			if (old != null && old != entry)
			{
				old.next = null;
				RaiseEnd(trackIndex, old);
			}
			if (tracks[trackIndex] == entry)
			{
				entry.OnStart(this, trackIndex);
				if (Start != null)
				{
					Start(this, trackIndex);
				}
			}
		}

		private void RaiseComplete(int trackIndex, TrackEntry entry, int loopCount)
		{
			entry.OnComplete(this, trackIndex, loopCount);
			if (Complete != null)
			{
				Complete(this, trackIndex, loopCount);
			}
		}

		private void RaiseEnd(int trackIndex, TrackEntry entry)
		{
			entry.OnEnd(this, trackIndex);
			if (End != null)
			{
				End(this, trackIndex);
			}
		}

		private Animation FindAnimation(string animationName)
		{
			if (animationName == null)
			{
				throw new ArgumentNullException("animationName");
			}
			return data.SkeletonData.FindAnimation(animationName);
		}
	}
}
