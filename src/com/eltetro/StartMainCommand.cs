/*
 * Starts the main scene. It picks the tk2d asset resolution, registers the main context and the
 * shared cross-context dispatcher on GameScene, asks for the intro and the sounds to load, and
 * counts application launches in PlayerPrefs. All steps run synchronously, so the Retain and
 * Release pair closes within Execute.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Assets.scripts.util;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Assets.Blacksmith;
using com.eltetro;

namespace com.eltetro
{
	/// <summary>
	/// set up the main scene for context switches.
	/// 
	/// fire an event that plays the intro movie.
	/// 
	/// </summary>
	/// 
	public class StartMainCommand : EventCommand
	{
		[Inject(ContextKeys.CONTEXT)]
		public IContext context {get;set;}
		[Inject (ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher contextDispatcher { get; set; }
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView {get;set;}
		[Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
		public IEventDispatcher crossContextDispatcher {get;set;}
		private bool menuLoaded = false;
		private bool introViewControllerPresented = false;
		
		public StartMainCommand (){}
		
		public override void Execute()
		{
			Retain();
			
			Debug.Log("# ShowMainCommand.Execute() -> Doing SD/HD switch...");
			// The resolution is set before any loading events fire. "2x" selects the HD asset set
			// and "1x" the standard one.
			if (RetinaUtil.IsHD ())
			{
				tk2dSystem.CurrentPlatform = "2x";
			}
			else
			{
				tk2dSystem.CurrentPlatform = "1x"; 
			}
			

			//----- SETUP CROSS-CONTEXT -----//

			//setup scenes for context switches:
			GameScene.MAIN.context = context;
			GameScene.MAIN.contextDispatcher = contextDispatcher;
			GameScene.MAIN.contextView = contextView;


			// Stored statically on GameScene so other scenes can reach the cross-context
			// dispatcher.
			GameScene.crossContextDispatcher = crossContextDispatcher;
			
			// LOAD_INTRO is dispatched first, then LOAD_SOUNDS. Sound loading runs synchronously
			// in LoadSoundsCommand, while the intro scene keeps loading in its coroutine.
			dispatcher.Dispatch (MainEvent.LOAD_INTRO);
			dispatcher.Dispatch (MainEvent.LOAD_SOUNDS);

			// The first launch stores 1. Each later launch reads the stored count and writes it
			// back plus one, so 3 becomes 4.
			if(!PlayerPrefs.HasKey("ApplicationLaunchCountKey"))
			{
				PlayerPrefs.SetInt("ApplicationLaunchCountKey", 1);
			}
			else
			{
				int val = PlayerPrefs.GetInt("ApplicationLaunchCountKey");
				PlayerPrefs.SetInt("ApplicationLaunchCountKey", val + 1);
			}

			Release ();

		}
	}
}
