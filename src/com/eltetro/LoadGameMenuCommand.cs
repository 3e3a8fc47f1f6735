/*
 * Loads the menu scene asynchronously, passing through the interim scene unless the interim scene
 * is already the one loaded. Execute retains the command, shows the preloader and starts
 * LoadLevelCoroutine. The coroutine frees memory, loads the chosen scene, frees memory again,
 * announces the scene with SCENE_LOADED and only then releases the command.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using com.calbevio.umbilical;
using StackTrace = System.Diagnostics.StackTrace;
using StackFrame = System.Diagnostics.StackFrame;
using Type = System.Type;

namespace com.eltetro
{
	public class LoadGameMenuCommand : strange.extensions.command.impl.EventCommand
	{
		[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }
		/// <summary>
		/// Default target. It becomes MENU only when the interim scene is current, so a call from
		/// any other scene lands on INTERRIM first.
		/// </summary>
		private Scene scene = GameScene.INTERRIM;

		public LoadGameMenuCommand () {}

		override public void Execute ()
		{
			// Keeps the command alive after Execute returns, until Release at the end of the
			// coroutine.
			Retain ();

			//draw the preloader:
			dispatcher.Dispatch (MainEvent.PRELOAD);

			if (Application.loadedLevelName == GameScene.INTERRIM.id)
			{
				scene = GameScene.MENU;
			}

			CoroutineUtil.StartCoroutine (LoadLevelCoroutine(), true);
		}

		private IEnumerator LoadLevelCoroutine() 
		{
            //clean up mem
            System.GC.Collect();
			Resources.UnloadUnusedAssets();

			Application.backgroundLoadingPriority = ThreadPriority.Low;
			
			AsyncOperation async = Application.LoadLevelAsync(scene.id);
			// While activation is off, Unity holds the load at progress 0.9. The loop below turns
			// activation back on once that point is reached.
			async.allowSceneActivation = false;
			while (!async.isDone) 
			{
				if(async.progress >= 0.9f)
					async.allowSceneActivation = true;
				
				yield return 0;
			}
			
			//clean up mem
			System.GC.Collect();
			Resources.UnloadUnusedAssets();

			// The scene travels as event data so listeners can tell the interim load apart from
			// the menu load.
			dispatcher.Dispatch (CoreEvent.SCENE_LOADED, scene);
			Release ();
		}
	}
}
