namespace com.eltetro
{
	/// <summary>
	/// Core flags shared across scenes: the debug flag and whether the game is paused.
	/// </summary>
	public static class CoreProperties
	{
		static public bool debug;
		static public bool gamePaused;
	}
}
