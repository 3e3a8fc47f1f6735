// Stand-in for the Spine runtime: an animation (name and duration) and the timeline events authored in animations.

namespace Spine
{
	public class Animation
	{
		// Read as fields by the game code, as the runtime of its era allowed inside one assembly.
		internal string name;
		internal float duration;

		public Animation(string name, float duration)
		{
			this.name = name;
			this.duration = duration;
		}

		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Seconds; a host may set it to match the authored animation.
		/// </summary>
		public float Duration
		{
			get { return duration; }
			set { duration = value < 0f ? 0f : value; }
		}
	}

	public class EventData
	{
		internal string name;

		public EventData(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}
	}

	/// <summary>
	/// A timeline event keyed in authored animations. The stand-in holds no authored timelines, so
	/// AnimationState raises none by itself.
	/// </summary>
	public class Event
	{
		private EventData data;

		public Event(EventData data)
		{
			this.data = data;
		}

		public EventData Data
		{
			get { return data; }
		}
	}
}
