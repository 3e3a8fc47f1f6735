namespace com.eltetro
{
	/// <summary>
	/// Screen orientation a Resolution reports its width and height for.
	/// </summary>
	public enum Orientation
	{
		PORTRAIT,
		LANDSCAPE
	}
}
