/*
 * Wires the board scene's Strange context. It injects the IGameModel component found on the first
 * context, pairs three views with their mediators, and maps board and submarine payoff events to
 * commands.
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
	public class GameBoardContext : MVCSContext
	{
		public GameBoardContext () : base ()
		{
		}


		public GameBoardContext (MonoBehaviour view, bool autoStartup) : base(view, autoStartup)
		{
		}


		override protected void mapBindings ()
		{
			// A value binding to an existing component, so this context reuses the first context's
			// model instead of creating one.
			injectionBinder.Bind<IGameModel> ().ToValue (firstContext.GetComponent<IGameModel> ());

			mediationBinder.Bind<GameBoardView> ().To<GameBoardMediator> ();
			mediationBinder.Bind<GameNavView>().To<GameNavMediator> ();
			mediationBinder.Bind<CharacterAnimationView> ().To<CharacterAnimationMediator> ();

			// Once removes the binding after it fires, so StartGameBoardCommand runs a single time
			// per context.
			commandBinder.Bind (ContextEvent.START).To<StartGameBoardCommand> ().Once ();
			commandBinder.Bind (GameBoardEvent.PAYOUT_INIT).To<InitPayoffCommand> ();
			commandBinder.Bind (GameBoardEvent.PAYOUT_START).To<StartPayoffCommand> ();
			// PAINT and RESET both map to PaintCommand, so a reset takes the same command path as
			// a paint.
			commandBinder.Bind (SubmarinePayoffEvent.PAINT).To<PaintCommand> ();
			commandBinder.Bind (SubmarinePayoffEvent.RESET).To<PaintCommand> ();
			commandBinder.Bind (GameBoardEvent.ADD_SCOREBOARD_POPUP).To<AddScoreboardPopupCommand> ();

		}

	}
}
