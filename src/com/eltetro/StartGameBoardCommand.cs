/*
 * Registers the board scene's context, dispatcher and root view on GameScene.BOARD. It then hides
 * the view and stores it in GameProperties, where ShowGameBoardCommand reactivates it.
 */
using com.eltetro;
using Assets.Logview;
using Assets.scripts.util;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using strange.extensions.context.api;

namespace com.eltetro
{
	public class StartGameBoardCommand : EventCommand 
	{
		[Inject(ContextKeys.CONTEXT)]
		public IContext context {get;set;}
		[Inject (ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher contextDispatcher { get; set; }
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView {get;set;}
		
		public override void Execute()
		{
			GameScene.BOARD.context = context;
			GameScene.BOARD.contextDispatcher = contextDispatcher;
			GameScene.BOARD.contextView = contextView;
			// The board starts hidden. It becomes visible only when ShowGameBoardCommand enables
			// it.
			contextView.SetActive (false);
			
			GameProperties.gameBoardContext = contextView;
		}
	}	
}
