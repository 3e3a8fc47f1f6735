/*
 * Reverses PauseGameCommand: clears CoreProperties.gamePaused, sets the time scale to 1 and
 * resumes audio through AudioListener.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
 
namespace com.eltetro {
    public class UnpauseGameCommand : EventCommand {
        [Inject( ContextKeys.CONTEXT_VIEW )]
        public GameObject contextView { get; set; }
 
        public override void Execute() {
            CoreProperties.gamePaused = false;
            Time.timeScale = 1;
            AudioListener.pause = false;
        }
    }
}
