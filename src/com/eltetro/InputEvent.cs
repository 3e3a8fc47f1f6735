namespace com.eltetro
{
	/// <summary>
	/// Keys of the events an InputDetectable dispatches.
	/// </summary>
	public enum InputEvent
	{
		CLICK,
		DOWN,
		RELEASE,
		UP,
		UPDATE
	}
}
