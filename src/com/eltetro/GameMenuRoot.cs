/*
 * Menu scene entry point. On Awake it creates a GameMenuContext with autoStartup and starts it,
 * which runs mapBindings and then dispatches START to StartGameMenuCommand.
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
 * Dispatchs START in game menu scene
 * Causes GameMenuContext to start mapbindings
 */

namespace com.eltetro
{
	public class GameMenuRoot : ContextView

	{
		public GameMenuRoot ()
		{
		}

	
		void Awake ()
		{
			context = new GameMenuContext (this, true);
			context.Start ();
		}
	}
}
