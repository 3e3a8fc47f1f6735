/*
 * Waits five seconds after dependency injection, then announces on the cross-context dispatcher
 * that the scene has loaded.
 */
using UnityEngine;

using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;


public class TriggerFinishLoading : MonoBehaviour {

    [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher crossContextDispatcher { get; set; }
    
    [PostConstruct]
    void Init()
    {
        // Invoke finds the method by its string name, so renaming nextScene stops the event
        // without a compile error. [PostConstruct] runs after injection, so the dispatcher is
        // already set when the call fires.
        Invoke("nextScene", 5);
    }

    void nextScene()
    {
        crossContextDispatcher.Dispatch(com.eltetro.CoreEvent.SCENE_LOADED);
    }
}
