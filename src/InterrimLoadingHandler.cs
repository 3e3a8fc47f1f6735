/*
 * On each enable, kills the "highlife" sound loop and has the child loadingRotate dispatch the
 * static loadEvent on the main context dispatcher once it reports ready.
 */
using com.eltetro;
using UnityEngine;

public class InterrimLoadingHandler : MonoBehaviour
{
	private loadingRotate InteractionIndicator;

    public static MainEvent loadEvent;

    public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher dispatcher { get; set; }    

    void OnEnable(){
        SoundLoopData soundData = new SoundLoopData("highlife");
        GameScene.MAIN.contextDispatcher.Dispatch(SoundLoopEvent.KILL, soundData);


		InteractionIndicator = GetComponentInChildren<loadingRotate> ();

        dispatcher = GameScene.MAIN.contextDispatcher;

		// loadEvent is read when the action runs, not when it is assigned, so it can still be set
		// after this enable.
		InteractionIndicator.onReadyAction = (() => { 
            dispatcher.Dispatch(loadEvent);
		});
    }
}
