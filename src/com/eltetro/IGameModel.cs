namespace com.eltetro
{
	/// <summary>
	/// The game's shared model: the user, the puzzles and the sounds. MainContext binds it to
	/// GameModel as a singleton; the menu and board contexts take that same instance.
	/// </summary>
	public interface IGameModel
	{
		UserVO user { get; set; }

		PuzzleModel puzzle { get; }

		SoundModel sound { get; }
	}
}
