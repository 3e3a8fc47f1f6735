/*
 * Board scene entry point. On Awake it creates a GameBoardContext with autoStartup and starts it,
 * which runs mapBindings and then dispatches START to StartGameBoardCommand.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.impl;
using com.eltetro;

/*
 * Dispatchs START in game board scene
 * Causes GameBoardContext to start mapbindings
 */

namespace com.eltetro
{
	public class GameBoardRoot : ContextView
	{
		public GameBoardRoot ()
		{
		}
	
		void Awake ()
		{
			context = new GameBoardContext (this, true);
			context.Start ();
		}
	}
}
