namespace com.eltetro
{
	/// <summary>
	/// Keys of the events a CollisionTriggerable dispatches.
	/// </summary>
	public enum CollisionEvent
	{
		TRIGGER_ENTER,
		TRIGGER_EXIT
	}
}
