/*
 * Command run with a GameBoardEventData. It creates payoff.view under the scene's board.view, then
 * moves every inactive root object of the loaded scene named puzzle id plus "Preload" under it and
 * activates each one. If that scene is not loaded, payoff.view stays empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;

namespace com.eltetro
{
    public class InitPayoffCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        public override void Execute()
        {
            GameBoardEventData data = evt.data as GameBoardEventData;
            // GameObject.Find returns null when board.view is missing or inactive, and the
            // parenting two lines below then throws.
            GameObject board = GameObject.Find("board.view");

            GameObject view = new GameObject("payoff.view");
            view.transform.parent = board.transform;

            // The puzzle's preload scene holds its payoff switched off: it comes on under payoff.view.
            var preload = SceneManager.GetSceneByName(data.puzzleId + "Preload");
            if (preload.isLoaded)
            {
                foreach (GameObject held in preload.GetRootGameObjects())
                {
                    // Active roots of the preload scene are left where they are.
                    if (!held.activeSelf)
                    {
                        held.transform.parent = view.transform;
                        held.SetActive(true);
                    }
                }
            }
        }
    }
}
