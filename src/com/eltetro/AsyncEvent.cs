namespace com.eltetro
{
	/// <summary>
	/// Keys of the results of an asynchronous load.
	/// </summary>
	public enum AsyncEvent
	{
		FAIL,
		SUCCESS
	}
}
