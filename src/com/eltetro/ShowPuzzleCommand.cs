/*
 * Looks up a cached puzzle by the name carried in the event, shows the game board and marks that
 * puzzle as current. A null name or a puzzle missing from the model logs a message and returns
 * without showing anything.
 */
using UnityEngine;
using strange.extensions.context.impl;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using com.eltetro;

namespace com.eltetro
{
	/// <summary>
	/// look up id of requested puzzle and show the game board with it. 
	/// </summary>
	public class ShowPuzzleCommand : EventCommand
	{
		[Inject]
		public IGameModel Model {get;set;}
		
		private string _puzzleName;
		
		public ShowPuzzleCommand ()
		{}


		public override void Execute ()
		{
			// Non-string event data also gives null here and takes the warning path.
			_puzzleName = evt.data as string;

			if (_puzzleName == null)
			{
				Debug.LogWarning ("# ShowPuzzleCommand fired with empty puzzle name!");
				return;
			}

			// Only puzzles stored earlier by LoadPuzzleCommand under this name can be found.
			PuzzleVO vo = Model.puzzle.GetPuzzle(_puzzleName);
			
			if (vo == null)
			{
				Debug.LogError ("Unable to load puzzle with name '" + _puzzleName + "'");
				return;
			}

			dispatcher.Dispatch (MainEvent.SHOW_GAME_BOARD);
			// Assigned only after the SHOW_GAME_BOARD dispatch returns.
			Model.puzzle.currentPuzzleId = vo.ID;

		}
	}
}
