namespace com.eltetro
{
	/// <summary>
	/// Keys of the one-shot sound events handled by the main context.
	/// </summary>
	public enum SoundEvent
	{
		PLAY,
		STOP,
		STOP_ALL,
		STOP_VOICE_OVERS
	}
}
