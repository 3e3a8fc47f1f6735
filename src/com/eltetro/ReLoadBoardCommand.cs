/*
 * Reloads the game board by dispatching LOAD_GAME_BOARD and waiting on SCENE_LOADED. An
 * interim-scene result only records LOAD_GAME_BOARD in InterrimLoadingHandler and keeps waiting.
 * The board-scene result unsubscribes, shows the board and releases the command, which stays
 * retained until then.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.command.impl;
using com.eltetro;

namespace com.eltetro
{
	public class ReLoadBoardCommand : EventCommand 
	{
		[Inject(ContextKeys.CONTEXT)]
		public IContext context {get;set;}
		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher contextDispatcher {get;set;}
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView {get;set;}
		[Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
		public IEventDispatcher crossContextDispatcher {get;set;}
		
		public override void Execute()
		{
			
			Retain();

			Debug.Log ("ReLoadBoardCommand called");

			// Subscribes before dispatching, so no SCENE_LOADED raised by the load can be missed.
			dispatcher.AddListener(CoreEvent.SCENE_LOADED, OnSceneLoaded);
			dispatcher.Dispatch (MainEvent.LOAD_GAME_BOARD);
			
		}
		//ok, now scene is loaded, so we can change our contextview to initialize the context:
		private void OnSceneLoaded (IEvent evt)
		{
			//check if menu is still loaded:
			Scene scene = (Scene)evt.data;

			Debug.Log ("Scene was loaded: " + scene.id);
			if(scene.id == GameScene.INTERRIM.id)
			{
				// The listener stays attached here, so the command keeps waiting for the board
				// scene.
				InterrimLoadingHandler.loadEvent = MainEvent.LOAD_GAME_BOARD;
			}
			else if(scene.id == GameScene.BOARD.id)
			{
				dispatcher.RemoveListener(CoreEvent.SCENE_LOADED, OnSceneLoaded);
				dispatcher.Dispatch (MainEvent.SHOW_GAME_BOARD);
				// Release runs only on the board branch. Any other scene id leaves the command
				// retained and listening.
				Release();
			}
			

		}
	}
}
