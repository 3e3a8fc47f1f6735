/*
 * Reloads the game menu by dispatching LOAD_GAME_MENU and waiting on SCENE_LOADED. The interim
 * scene arrives first from a non-interim scene; in that case LOAD_GAME_MENU is recorded in
 * InterrimLoadingHandler and the command keeps listening. The menu scene unsubscribes, dispatches
 * SHOW_GAME_MENU and releases.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.command.impl;
using com.eltetro;

namespace com.eltetro
{
	public class ReLoadMenuCommand : EventCommand 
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
			
			// Subscribing before the dispatch ensures the load's own SCENE_LOADED is caught.
			dispatcher.AddListener(CoreEvent.SCENE_LOADED, OnSceneLoaded);
			dispatcher.Dispatch (MainEvent.LOAD_GAME_MENU);
		}
		//ok, now scene is loaded, so we can change our contextview to initialize the context:
		private void OnSceneLoaded (IEvent evt)
		{
			//check if menu is still loaded:
			Scene scene = (Scene)evt.data;
			
			
			if(scene.id == GameScene.INTERRIM.id)
			{
				// Only recorded here. The listener is kept so the later menu-scene load still
				// completes this command.
				InterrimLoadingHandler.loadEvent = MainEvent.LOAD_GAME_MENU;
			}
			else if(scene.id == GameScene.MENU.id)
			{
				dispatcher.RemoveListener(CoreEvent.SCENE_LOADED, OnSceneLoaded);
				dispatcher.Dispatch (MainEvent.SHOW_GAME_MENU);
				// Release happens only on the menu branch. Other scene ids leave the command
				// retained.
				Release();
			}
			
			
		}
	}
}
