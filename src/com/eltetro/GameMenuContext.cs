/*
 * Wires the menu scene context. It reuses the first context's IGameModel component, pairs the menu
 * and fish tray views with mediators, and runs StartGameMenuCommand once on START.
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

namespace com.eltetro
{
	public class GameMenuContext : MVCSContext
	{
		public GameMenuContext () : base ()
		{
		}


		public GameMenuContext (MonoBehaviour view, bool autoStartup) : base(view, autoStartup)
		{
		}


		override protected void mapBindings ()
		{
			// Binds the model component already held by the first context rather than building a
			// new one.
			injectionBinder.Bind<IGameModel> ().ToValue (firstContext.GetComponent<IGameModel> ());

			mediationBinder.Bind<GameMenuView> ().To<GameMenuMediator> ();
			mediationBinder.Bind<FishTrayView> ().To<FishTrayMediator> ();
			commandBinder.Bind (ContextEvent.START).To<StartGameMenuCommand> ().Once ();
		}

	}
}
