namespace com.eltetro
{
	/// <summary>
	/// Keys of the submarine payoff's events.
	/// </summary>
	public enum SubmarinePayoffEvent
	{
		PAINT,
		RESET
	}
}
