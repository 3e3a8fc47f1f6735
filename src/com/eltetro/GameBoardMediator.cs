/*
 * Connects the game board view to the puzzle model and to other contexts through a strange
 * mediator. On register it subscribes to cross-context menu and puzzle-change events and to the
 * view's gameplay events, initialises the view, then shows the model's current puzzle if one is
 * set. A puzzle change looks the puzzle up by id and pushes it to the view, while showing the game
 * menu clears the board. Every gameplay event from the view is re-dispatched unchanged on the
 * mediator's own dispatcher, and OnRemove unsubscribes the same set of handlers.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.mediation.api;
using Play;
using Core;

namespace com.eltetro
{
public class GameBoardMediator : EventMediator
{
	[Inject]
	public GameBoardView view {get;set;}

	[Inject]
	public IGameModel model {get;set;}

	/// <summary>
	/// The dispatcher shared across contexts, through which menu and puzzle-change events arrive
	/// from outside the game board's own context.
	/// </summary>
	[Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
	public IEventDispatcher crossContextDispatcher {get;set;}

	public GameBoardMediator()
	{
	}
	
				
	void ClearPuzzle()
	{
		view.Clear();
	}
	
	void SetPuzzle(PuzzleVO puzzle)
	{
		// A null puzzle is ignored, so the view keeps whatever it was showing.
		if(puzzle == null)
		{
			return;
		}
		view.SetPuzzle(puzzle);
	}
	
	#region EventMediator implementation

	public override void OnRegister()
	{
		crossContextDispatcher.AddListener(MainEvent.SHOW_GAME_MENU, OnShowGameMenu);
		crossContextDispatcher.AddListener(GameBoardEvent.PUZZLE_CHANGE, OnPuzzleChange);
		
		// The view's own dispatcher raises these gameplay events; each handler below only forwards
		// them.
		view.dispatcher.AddListener(GameBoardEvent.PUZZLE_COMPLETE, OnPuzzleComplete);
		view.dispatcher.AddListener(GameBoardEvent.FRAME_COMPLETE, OnFrameComplete);
		view.dispatcher.AddListener(GameBoardEvent.GROUP_COMPLETE, OnGroupComplete);
		view.dispatcher.AddListener(GameBoardEvent.PIECE_COMPLETE, OnPieceComplete);
		view.dispatcher.AddListener(GameBoardEvent.PIECE_DOWN, OnPieceDown);
		view.dispatcher.AddListener(GameBoardEvent.PIECE_RETURN, OnPieceReturn);
		view.dispatcher.AddListener(GameBoardEvent.PIECE_UP, OnPieceUp);
		view.dispatcher.AddListener(GameBoardEvent.PAYOUT_INIT, OnPayoutInit);
		view.dispatcher.AddListener(GameBoardEvent.PAYOUT_START, OnPayoutStart);
		view.dispatcher.AddListener(GameBoardEvent.PUZZLE_START, OnPuzzleStart);

		// Listeners are added before init, so any event the view raises while initialising already
		// reaches the handlers.
		view.init();

		// The current id is null until a puzzle has been chosen; in that case the board stays
		// empty until a PUZZLE_CHANGE event arrives.
		string currentPuzzleId = model.puzzle.currentPuzzleId;
		if(currentPuzzleId != null)
		{
			PuzzleVO puzzle = model.puzzle.GetPuzzle(currentPuzzleId);
			SetPuzzle(puzzle);
		}
	}	
	
	/// <summary>
	/// Must remove exactly the pairs added in OnRegister; a listener left on the cross-context
	/// dispatcher would keep calling this mediator after it is removed.
	/// </summary>
	public override void OnRemove()
	{
		crossContextDispatcher.RemoveListener(MainEvent.SHOW_GAME_MENU, OnShowGameMenu);
		crossContextDispatcher.RemoveListener(GameBoardEvent.PUZZLE_CHANGE, OnPuzzleChange);
		
		view.dispatcher.RemoveListener(GameBoardEvent.PUZZLE_COMPLETE, OnPuzzleComplete);
		view.dispatcher.RemoveListener(GameBoardEvent.FRAME_COMPLETE, OnFrameComplete);
		view.dispatcher.RemoveListener(GameBoardEvent.GROUP_COMPLETE, OnGroupComplete);
		view.dispatcher.RemoveListener(GameBoardEvent.PIECE_COMPLETE, OnPieceComplete);
		view.dispatcher.RemoveListener(GameBoardEvent.PIECE_DOWN, OnPieceDown);
		view.dispatcher.RemoveListener(GameBoardEvent.PIECE_RETURN, OnPieceReturn);
		view.dispatcher.RemoveListener(GameBoardEvent.PIECE_UP, OnPieceUp);
		view.dispatcher.RemoveListener(GameBoardEvent.PAYOUT_INIT, OnPayoutInit);
		view.dispatcher.RemoveListener(GameBoardEvent.PAYOUT_START, OnPayoutStart);
		view.dispatcher.RemoveListener(GameBoardEvent.PUZZLE_START, OnPuzzleStart);
	}	
	#endregion	
	#region Event Callbacks
	void OnShowGameMenu(IEvent evt)
	{
		ClearPuzzle();
	}
	
	void OnPuzzleChange(IEvent evt)
	{
		// The event data carries the puzzle id; `as` gives null when the data is not a string.
		string puzzleId = evt.data as string;
		PuzzleVO puzzle = model.puzzle.GetPuzzle(puzzleId);
		SetPuzzle(puzzle);
	}
	
	/// <summary>
	/// The same event object is re-dispatched on the context dispatcher, so listeners there receive
	/// the view's type and data unchanged.
	/// </summary>
	void OnPuzzleComplete(IEvent evt)
	{
		dispatcher.Dispatch(evt);
	}

	void OnFrameComplete(IEvent evt)
	{
		dispatcher.Dispatch(evt);
	}

	void OnGroupComplete(IEvent evt)
	{
		dispatcher.Dispatch(evt);
	}
	
	void OnPieceComplete(IEvent evt)
	{
		dispatcher.Dispatch(evt);
	}
	
	void OnPieceDown(IEvent evt)
	{
		dispatcher.Dispatch(evt);
	}
	
	void OnPieceUp(IEvent evt)
	{
		dispatcher.Dispatch(evt);
	}

	void OnPieceReturn(IEvent evt)
	{
		dispatcher.Dispatch(evt);
	}
	
	void OnPayoutInit(IEvent evt)
	{
		dispatcher.Dispatch(evt);
	}
	
	void OnPayoutStart(IEvent evt)
	{
		dispatcher.Dispatch(evt);
	}
	
	void OnPuzzleStart(IEvent evt)
	{
		dispatcher.Dispatch(evt);
	}
	#endregion	
}
}
