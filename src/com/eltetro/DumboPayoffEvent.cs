namespace com.eltetro
{
	/// <summary>
	/// Keys of the dumbo payoff's events.
	/// </summary>
	public enum DumboPayoffEvent
	{
		CHECK_ANSWER,
		DUMBO_PRESSED
	}
}
