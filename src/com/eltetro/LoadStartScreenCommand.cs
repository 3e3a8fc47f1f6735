/*
 * Loads the start screen scene asynchronously. Execute retains the command and shows the
 * preloader, and the coroutine waits for the load, dispatches SCENE_LOADED with the scene and
 * releases. Unlike the menu and intro loaders, it runs no memory cleanup.
 */
using System.Collections;
using UnityEngine;

using System.Collections.Generic;

using com.calbevio.umbilical;

namespace com.eltetro
{
	/// <summary>
	/// /Loads the start screen.
	/// </summary>
	public class LoadStartScreenCommand : strange.extensions.command.impl.EventCommand
	{
		[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }
		private Scene scene = GameScene.STARTSCREEN;

		public LoadStartScreenCommand () {}

		override public void Execute ()
		{
			Debug.Log ("LoadStartScreenCommand called");
			Retain ();

			//preloader:
			dispatcher.Dispatch (MainEvent.PRELOAD);

			CoroutineUtil.StartCoroutine (LoadLevelCoroutine(), true);
		}
		private IEnumerator LoadLevelCoroutine() 
		{
			AsyncOperation async = Application.LoadLevelAsync(scene.id);
			async.allowSceneActivation = true;
			// Logged right after the load starts, so this shows the initial progress rather than
			// the finished value.
			Debug.Log(async.progress);

			yield return async;
			Debug.Log("LoadStartScreenCommand SENDING FINISHED LOADING: " + scene.fileName);
			// Announced before Release so the command is still alive while listeners handle the
			// event.
			dispatcher.Dispatch (CoreEvent.SCENE_LOADED, scene);
			Release ();
		}
	}
}
