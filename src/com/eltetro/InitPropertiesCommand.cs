/*
 * Command that sets startup globals: a 60 fps target, the debug flag in development builds, and
 * the default puzzle id "boat" with frame and piece index 0.
 */
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.signal.api;

namespace com.eltetro
{
    public class InitPropertiesCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject(ContextKeys.CONTEXT)]
        public IContext context { get; set; }

        public override void Execute()
        {
            Application.targetFrameRate = 60;

            // Debug is only ever set to true here, so in a release build it keeps whatever value
            // it already had.
            if (Debug.isDebugBuild)
            {
                GameProperties.debug = true;
            }

            GameProperties.defaultPuzzleId = "boat";
            GameProperties.defaultPuzzleFrameIndex = 0;
            GameProperties.defaultPuzzlePieceIndex = 0;
        }
    }
}
