using strange.extensions.dispatcher.eventdispatcher.api;

namespace com.eltetro
{
	/// <summary>
	/// Loads a puzzle by id and dispatches AsyncEvent.SUCCESS with its PuzzleVO (or
	/// AsyncEvent.FAIL) on its dispatcher.
	/// </summary>
	public interface IPuzzleService
	{
		IEventDispatcher dispatcher { get; set; }

		void loadPuzzle(string id);
	}
}
