namespace com.eltetro
{
	/// <summary>
	/// Key of a model's property change event.
	/// </summary>
	public enum PropertyChangeEvent
	{
		CHANGE
	}
}
