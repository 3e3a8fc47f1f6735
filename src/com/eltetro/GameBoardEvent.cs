namespace com.eltetro
{
	/// <summary>
	/// Keys of the puzzle board's events.
	/// </summary>
	public enum GameBoardEvent
	{
		ADD_SCOREBOARD_POPUP,
		FRAME_COMPLETE,
		GROUP_COMPLETE,
		MUTE_SHIT,
		PAYOUT_INIT,
		PAYOUT_START,
		PIECE_COMPLETE,
		PIECE_DOWN,
		PIECE_RETURN,
		PIECE_UP,
		PLAY_SHIT,
		PUZZLE_CHANGE,
		PUZZLE_COMPLETE,
		PUZZLE_START,
		UNPAUSE_PUZZLE
	}
}
