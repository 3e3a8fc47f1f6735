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
	}

	public class EventData
	{
		internal string name;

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

		public EventData Data
		{
			get { return data; }
		}
	}
}
