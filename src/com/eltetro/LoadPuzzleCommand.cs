/*
 * Asks the puzzle service to load a puzzle by name and caches the result in the model. Execute
 * retains the command and subscribes to the service's SUCCESS and FAIL events, then starts the
 * load. Whichever handler fires first unsubscribes both and releases the command.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.impl;
using com.eltetro;

namespace com.eltetro
{
	/// <summary>
	/// store a reference to Puzzle vo in model, and set completion flag
	/// </summary>
	/// 
	public class LoadPuzzleCommand : strange.extensions.command.impl.EventCommand
	{
		[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }
		[Inject]
		public IGameModel model {get;set;}
		[Inject]
		public IPuzzleService service {get;set;}
		private string puzzleName;
		
		public LoadPuzzleCommand ()
		{}

		override public void Execute ()
		{
			Debug.Log("# LoadPuzzleCommand.Execute()");
			Retain();

			// Listeners are added before loadPuzzle is called, so a service that completes
			// synchronously is still heard.
			service.dispatcher.AddListener(AsyncEvent.SUCCESS, OnSuccess);
			service.dispatcher.AddListener(AsyncEvent.FAIL, OnFail);
			// The event data must be a string. Any other type leaves puzzleName null.
			puzzleName = evt.data as string;
			service.loadPuzzle (puzzleName);
		}

		private void OnSuccess(IEvent result)
		{
			service.dispatcher.RemoveListener (AsyncEvent.SUCCESS, OnSuccess);
			service.dispatcher.RemoveListener(AsyncEvent.FAIL, OnFail);
			PuzzleVO vo = result.data as PuzzleVO;
			// The puzzle is stored under the requested name, which ShowPuzzleCommand later uses
			// for lookup. PUZZLE_LOADED carries the same object.
			model.puzzle.AddPuzzle (puzzleName, vo);
			dispatcher.Dispatch(MainEvent.PUZZLE_LOADED, vo);
			Release ();
		}
		
		private void OnFail(IEvent data)
		{
			service.dispatcher.RemoveListener (AsyncEvent.SUCCESS, OnSuccess);
			service.dispatcher.RemoveListener(AsyncEvent.FAIL, OnFail);
			// On failure the command only unsubscribes and releases. Nothing is stored and no
			// event is dispatched.
			Release ();
		}
	}
}
