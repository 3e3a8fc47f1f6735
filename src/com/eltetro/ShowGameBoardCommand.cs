/*
 * Switches from menu to board: it tells the menu context it is inactive if one exists, then
 * activates the stored board view. If StartGameBoardCommand has not yet stored a board view, it
 * dispatches RELOAD_GAME_BOARD instead.
 */
using UnityEngine;
using strange.extensions.command.impl;
using com.eltetro;

namespace com.eltetro
{
	/// <summary>
	/// show board and hide menu
	/// </summary>
	public class ShowGameBoardCommand : EventCommand 
	{
		[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }
		[Inject(strange.extensions.context.api.ContextKeys.CROSS_CONTEXT_DISPATCHER)]
		public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher crossContextDispatcher {get;set;}
		
		
		public override void Execute()
		{
			if(GameProperties.gameMenuContext != null)
			{
				crossContextDispatcher.Dispatch (MainEvent.GAME_MENU_INACTIVE);
			}
			
			if(GameProperties.gameBoardContext != null)
			{
				// The active event is sent before the board view is enabled. ShowGameMenuCommand
				// does the reverse order.
				crossContextDispatcher.Dispatch(MainEvent.GAME_BOARD_ACTIVE);
				GameProperties.gameBoardContext.SetActive(true);
			}
			else
			{
				//try again, it should have been set up by now
				dispatcher.Dispatch(MainEvent.RELOAD_GAME_BOARD);
			}
			
		}
	}	
}
