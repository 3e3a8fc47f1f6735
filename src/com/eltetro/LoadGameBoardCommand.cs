/*
 * Command that loads the next scene asynchronously. It dispatches PRELOAD, picks the board scene
 * when the interrim scene is current and the interrim scene otherwise, and loads it in a coroutine
 * that dispatches SCENE_LOADED with that scene. Retain and Release keep the command alive while
 * the coroutine runs.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;

namespace com.eltetro
{
    public class LoadGameBoardCommand : EventCommand
    {
        private Scene scene = GameScene.INTERRIM;

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }


        public override void Execute()
        {
            Retain();
            // PRELOAD is sent before the scene is chosen, so it always carries INTERRIM, even when
            // BOARD is loaded next.
            dispatcher.Dispatch(MainEvent.PRELOAD, scene);

            if (Application.loadedLevelName == GameScene.INTERRIM.id)
            {
                scene = GameScene.BOARD;
            }

            CoroutineUtil.StartCoroutine(LoadLevelCoroutine(),true);
        }

        private IEnumerator LoadLevelCoroutine()
        {

            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            // Low priority makes the background load take less time per frame from the running
            // scene.
            Application.backgroundLoadingPriority = ThreadPriority.Low;

            AsyncOperation async = Application.LoadLevelAsync(scene.id);
            // Activation is held back until progress reaches 0.9, where Unity stops while loading
            // is done and activation is not allowed; without the check below the loop would never
            // end.
            async.allowSceneActivation = false;

            while (!async.isDone)
            {
                if (async.progress >= 0.9f)
                {
                    async.allowSceneActivation = true;
                }

                // Waits one frame between checks.
                yield return 0;
            }
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            dispatcher.Dispatch(CoreEvent.SCENE_LOADED, scene);
            Release();
        }
    }
}
