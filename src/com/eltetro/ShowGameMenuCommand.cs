/*
 * Switches from board to menu: it tells the board context it is inactive if one exists, then
 * enables the stored menu view and announces it. If no menu view has been stored yet, it
 * dispatches RELOAD_GAME_MENU instead.
 */
using UnityEngine;
using strange.extensions.command.impl;
using com.eltetro;

namespace com.eltetro
{
	/// <summary>
	/// hide board and show menu
	/// </summary>
	public class ShowGameMenuCommand : EventCommand 
	{
		[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }
		[Inject(strange.extensions.context.api.ContextKeys.CROSS_CONTEXT_DISPATCHER)]
		public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher crossContextDispatcher {get;set;}
		
		
		public override void Execute()
		{
			if(GameProperties.gameBoardContext != null)
			{
				crossContextDispatcher.Dispatch (MainEvent.GAME_BOARD_INACTIVE);
			}
			
			if(GameProperties.gameMenuContext != null)
			{
				// The menu view is enabled before GAME_MENU_ACTIVE goes out, so listeners see it
				// active.
				GameProperties.gameMenuContext.SetActive(true);
				crossContextDispatcher.Dispatch (MainEvent.GAME_MENU_ACTIVE);
			}
			else
			{
				//try again, it should have been set up by now
				dispatcher.Dispatch(MainEvent.RELOAD_GAME_MENU);
			}
			
		}	
	}
}
