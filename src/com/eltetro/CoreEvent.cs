namespace com.eltetro
{
	/// <summary>
	/// Keys of the core start-up and pause events.
	/// </summary>
	public enum CoreEvent
	{
		ADD_CORE_CAMERAS,
		ADD_FPS,
		INIT_PROPERTIES,
		PAUSE_GAME,
		SCENE_LOADED,
		UNPAUSE_GAME
	}
}
