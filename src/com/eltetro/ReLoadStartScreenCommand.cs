/*
 * Loads the interim scene and, when it arrives, records LOAD_START_SCREEN in
 * InterrimLoadingHandler. Execute retains the command, subscribes to SCENE_LOADED and starts the
 * coroutine, which dispatches SCENE_LOADED with the scene once loading finishes. The first
 * SCENE_LOADED received ends the command, whatever scene it names.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.command.impl;

using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

using com.calbevio.umbilical;

namespace com.eltetro
{
	/// <summary>
	/// /Loads the start screen.
	/// </summary>
	public class ReLoadStartScreenCommand : EventCommand
	{
		[Inject(ContextKeys.CONTEXT)]
		public IContext context {get;set;}
		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher contextDispatcher {get;set;}
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView {get;set;}
		[Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
		public IEventDispatcher crossContextDispatcher {get;set;}
		/// <summary>
		/// This is the only scene this command loads.
		/// </summary>
		private Scene scene = GameScene.INTERRIM;

		public ReLoadStartScreenCommand () {}

		override public void Execute ()
		{
			Debug.Log ("ReLoadStartScreenCommand called");
			Retain ();

			// Registered before the coroutine starts, so the coroutine's own dispatch reaches
			// OnSceneLoaded.
			dispatcher.AddListener(CoreEvent.SCENE_LOADED, OnSceneLoaded);
			CoroutineUtil.StartCoroutine (LoadLevelCoroutine(), true);
		}
		
		private IEnumerator LoadLevelCoroutine() 
		{
			AsyncOperation async = Application.LoadLevelAsync(scene.id);
			async.allowSceneActivation = true;
			Debug.Log(async.progress);
			
			yield return async;
			Debug.Log("ReLoadStartScreenCommand finshed loading: " + scene.id);

			// The coroutine does not release. Release is left to OnSceneLoaded, which this
			// dispatch triggers.
			dispatcher.Dispatch (CoreEvent.SCENE_LOADED, scene);
		}
		//ok, now scene is loaded, so we can change our contextview to initialize the context:
		private void OnSceneLoaded (IEvent evt)
		{
			Scene scene = (Scene)evt.data;

			// A different scene id skips the assignment but still falls through to unsubscribe and
			// release.
			if(scene.id == GameScene.INTERRIM.id)
			{
				InterrimLoadingHandler.loadEvent = MainEvent.LOAD_START_SCREEN;
			}

			dispatcher.RemoveListener(CoreEvent.SCENE_LOADED, OnSceneLoaded);
			// Balances the Retain in Execute, and is reached exactly once because the listener is
			// removed on the line above.
			Release();


		}
	}
}
