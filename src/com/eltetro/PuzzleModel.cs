/*
 * Keeps puzzles by id and the id of the current puzzle, announcing each assignment of that id
 * through its own event dispatcher. GetPuzzle asks the puzzle service on every call.
 */
using System.Collections.Generic;
using UnityEngine;

using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;


namespace com.eltetro
{
	public class PuzzleModel
	{
		private Dictionary<string, PuzzleVO> puzzleDict;
		private IEventDispatcher _dispatcher;
		private string _currentPuzzleId;

        private readonly XMLPuzzleService _puzzleService = new XMLPuzzleService();


        public PuzzleModel()
		{
			_dispatcher = new EventDispatcher();
			puzzleDict = new Dictionary<string, PuzzleVO>();
		}
		
		public IEventDispatcher dispatcher
		{
			get{ return _dispatcher; }
		}
		
		/// <summary>
		/// The first puzzle stored under an id stays; later adds with that id are ignored.
		/// </summary>
		public void AddPuzzle(string id, PuzzleVO puzzle)
		{
			if(puzzleDict.ContainsKey (id))
				return;
				
			puzzleDict.Add (id, puzzle);
		}
		
		public PuzzleVO GetPuzzle(string id)
		{
			return _puzzleService.LoadPuzzleWithoutEventShitAndStuff (id);
		}
		
		public void RemovePuzzle(string id)
		{
			if(!puzzleDict.ContainsKey (id))
				return;
				
			puzzleDict.Remove (id);
		}

		public string currentPuzzleId
		{
			get {
				return _currentPuzzleId;
			}
			// Dispatches PUZZLE_CHANGE with the new id on every assignment, even when the value is
			// unchanged.
			set {
				_currentPuzzleId = value;
				_dispatcher.Dispatch(GameBoardEvent.PUZZLE_CHANGE, _currentPuzzleId);
			}
		}
	}
}
