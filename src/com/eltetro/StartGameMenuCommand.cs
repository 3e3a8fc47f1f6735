/*
 * Registers the menu scene's context, dispatcher and root view on GameScene.MENU. It then hides
 * the view and stores it in GameProperties, where ShowGameMenuCommand reactivates it.
 */
using Assets.Logview;
using Assets.scripts.util;
using com.eltetro;
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;


namespace com.eltetro
{
	public class StartGameMenuCommand : EventCommand 
	{
		[Inject(ContextKeys.CONTEXT)]
		public IContext context {get;set;}
		[Inject (ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher contextDispatcher { get; set; }
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView {get;set;}
		
		public override void Execute()
		{
			GameScene.MENU.context = context;
			GameScene.MENU.contextDispatcher = contextDispatcher;
			GameScene.MENU.contextView = contextView;
			
			contextView.SetActive (false);
			
			// A non-null value here is what makes ShowGameMenuCommand skip the reload path.
			GameProperties.gameMenuContext = contextView;
		}
	}	
}
