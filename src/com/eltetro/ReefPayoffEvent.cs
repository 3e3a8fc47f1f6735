namespace com.eltetro
{
	/// <summary>
	/// Keys of the reef payoff's events.
	/// </summary>
	public enum ReefPayoffEvent
	{
		REMOVE_SHARK,
		RESET,
		SCARED_SHARK
	}
}
