namespace com.eltetro
{
	/// <summary>
	/// Keys of the boat payoff's events.
	/// </summary>
	public enum BoatPayoffEvent
	{
		BUBBLE_MISSED,
		BUBBLE_POPPED,
		CLICK,
		SMOKEOVERWATER,
		SMOKEUNDERWATER,
		START,
		UP,
		VELOCITY_CHANGED
	}
}
