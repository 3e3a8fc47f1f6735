// Engine stand-in: enums of animation playback (wrap modes, queueing).
namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}
}
