namespace com.eltetro
{
	/// <summary>
	/// Keys of the looping sound events handled by the main context.
	/// </summary>
	public enum SoundLoopEvent
	{
		KILL,
		PLAY
	}
}
