/*
 * Loads the intro movie scene asynchronously. Execute retains the command and shows the preloader,
 * then the coroutine frees memory, waits for the load, frees memory again, dispatches SCENE_LOADED
 * with the scene and releases the command.
 */
using System.Collections;
using System;
using UnityEngine;

using System.Collections.Generic;





using com.calbevio.umbilical;


namespace com.eltetro
{
	/// <summary>
	/// Loads the INTRO.
	/// </summary>
	public class LoadIntroCommand : strange.extensions.command.impl.EventCommand
	{
		[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }
		private Scene scene = GameScene.INTROMOVIE;

		public LoadIntroCommand () {}

		override public void Execute ()
		{
			Retain ();

			//preload:
			dispatcher.Dispatch (MainEvent.PRELOAD);

			CoroutineUtil.StartCoroutine (LoadLevelCoroutine(), true);
		}

		private IEnumerator LoadLevelCoroutine() 
		{
			//clean up mem
			System.GC.Collect();
			Resources.UnloadUnusedAssets();

			Application.backgroundLoadingPriority = ThreadPriority.Low;
			AsyncOperation async = Application.LoadLevelAsync(scene.id);
			async.allowSceneActivation = true;
			// Yielding the AsyncOperation suspends the coroutine until loading and activation have
			// both finished.
			yield return async;

			//clean up mem
			System.GC.Collect();
			Resources.UnloadUnusedAssets();

			// Dispatched before Release so the command is still alive while listeners run.
			dispatcher.Dispatch (CoreEvent.SCENE_LOADED, scene);
			Release ();
		}
	}
}
