/*
 * Pauses the game: sets CoreProperties.gamePaused, stops scaled time with a zero time scale and
 * pauses all audio through AudioListener.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
 
namespace com.eltetro {
    public class PauseGameCommand : EventCommand {
        [Inject( ContextKeys.CONTEXT_VIEW )]
        public GameObject contextView { get; set; }
 
        public override void Execute() {
            CoreProperties.gamePaused = true;
            Time.timeScale = 0;
            AudioListener.pause = true;
        }
    }

}
