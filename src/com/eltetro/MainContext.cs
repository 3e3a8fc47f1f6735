/*
 * Configures the main context. It binds a singleton game model and an XML puzzle service, mediates
 * the sound view, and maps core, scene loading, puzzle and sound events to commands. START runs
 * StartCoreCommand and then StartMainCommand, one time only.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;

using com.eltetro;

namespace com.eltetro
{
	public class MainContext : MVCSContext
	{

		public MainContext () : base ()
		{
		}


		public MainContext (MonoBehaviour view, bool autoStartup) : base(view, autoStartup)
		{
		}

		override protected void mapBindings ()
		{

			// ToSingleton gives every IGameModel injection in this context the same GameModel. The
			// board and menu contexts instead bind the component found on the first context.
			injectionBinder.Bind<IGameModel> ().To<GameModel> ().ToSingleton ();
			injectionBinder.Bind<IPuzzleService> ().To<XMLPuzzleService> ().ToSingleton ();

			// Core Commands

			mediationBinder.Bind<SoundView>().To<SoundMediator>();


			// InSequence makes StartMainCommand wait until StartCoreCommand has finished,
			// including any work it retains. Once removes the binding after the first START.
			commandBinder.Bind (ContextEvent.START).To<StartCoreCommand> ().To<StartMainCommand> ().Once ().InSequence ();
			commandBinder.Bind (CoreEvent.INIT_PROPERTIES).To<InitPropertiesCommand> ();
			commandBinder.Bind (CoreEvent.ADD_CORE_CAMERAS).To<AddCoreCamerasCommand> ();
			commandBinder.Bind (CoreEvent.ADD_FPS).To<AddFPSCommand> ();
			commandBinder.Bind (CoreEvent.PAUSE_GAME).To<PauseGameCommand> ();
			commandBinder.Bind (CoreEvent.UNPAUSE_GAME).To<UnpauseGameCommand> ();

			// Game Commands

			commandBinder.Bind (MainEvent.RELOAD_START_SCREEN).To<ReLoadStartScreenCommand>();
			commandBinder.Bind (MainEvent.RELOAD_GAME_MENU).To<ReLoadMenuCommand>();
			commandBinder.Bind (MainEvent.RELOAD_GAME_BOARD).To<ReLoadBoardCommand>();

			commandBinder.Bind (MainEvent.LOAD_INTRO).To<LoadIntroCommand> ();

			commandBinder.Bind (MainEvent.LOAD_START_SCREEN).To<LoadStartScreenCommand> ();

			commandBinder.Bind (MainEvent.LOAD_GAME_MENU).To<LoadGameMenuCommand> ();
			commandBinder.Bind (MainEvent.SHOW_GAME_MENU).To<ShowGameMenuCommand> ();

			commandBinder.Bind (MainEvent.LOAD_GAME_BOARD).To<LoadGameBoardCommand> ();
			commandBinder.Bind (MainEvent.SHOW_GAME_BOARD).To<ShowGameBoardCommand> ();

			commandBinder.Bind (MainEvent.LOAD_PUZZLE).To<LoadPuzzleCommand> ();
			commandBinder.Bind (MainEvent.SHOW_PUZZLE).To<ShowPuzzleCommand> ();

			commandBinder.Bind (MainEvent.LOAD_SOUNDS).To<LoadSoundsCommand> ();

			// SoundEvent.PLAY is the event SoundEventData.Play sends, with the SoundEventData
			// itself as the payload.
			commandBinder.Bind (SoundEvent.PLAY).To<PlaySoundCommand> ();
			commandBinder.Bind (SoundLoopEvent.PLAY).To<PlayLoopCommand> ();
			commandBinder.Bind (SoundLoopEvent.KILL).To<KillLoopCommand> ();
			// STOP and SoundLoopEvent.KILL share KillLoopCommand, so SoundEventData.Stop ends a
			// sound through the loop-killing path.
			commandBinder.Bind (SoundEvent.STOP).To<KillLoopCommand> ();
			commandBinder.Bind (SoundEvent.STOP_ALL).To<KillAllSoundsCommand> ();
			commandBinder.Bind (SoundEvent.STOP_VOICE_OVERS).To<KillVoiceOversCommand> ();


		}
	}
}
