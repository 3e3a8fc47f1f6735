namespace com.eltetro
{
	/// <summary>
	/// Keys of the main context's events (scene loading, menu, board and puzzle flow).
	/// </summary>
	public enum MainEvent
	{
		DELAYED_START,
		GAME_BOARD_ACTIVE,
		GAME_BOARD_INACTIVE,
		GAME_MENU_ACTIVE,
		GAME_MENU_INACTIVE,
		LOAD_GAME_BOARD,
		LOAD_GAME_MENU,
		LOAD_INTRO,
		LOAD_PUZZLE,
		LOAD_SOUNDS,
		LOAD_START_SCREEN,
		PRELOAD,
		PUZZLE_LOADED,
		RELOAD_GAME_BOARD,
		RELOAD_GAME_MENU,
		RELOAD_START_SCREEN,
		SHOW_GAME_BOARD,
		SHOW_GAME_MENU,
		SHOW_PUZZLE
	}
}
