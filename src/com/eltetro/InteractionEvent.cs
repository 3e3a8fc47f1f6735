namespace com.eltetro
{
	/// <summary>
	/// Keys of the events a ClickableView dispatches on the board.
	/// </summary>
	public enum InteractionEvent
	{
		CLICK,
		RELEASE,
		UPDATE
	}
}
