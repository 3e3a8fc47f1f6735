/*
 * Adds an InputDetectable to its own object and listens for its DOWN event while enabled. On each
 * press it dispatches SoundEvent.PLAY with soundToPlay through the main scene's context
 * dispatcher.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;

using com.eltetro;

public class HeringSoundNote : MonoBehaviour
{
    private InputDetectable inputDetectable;
    /// <summary>
    /// Sound name to dispatch, assigned in the inspector.
    /// </summary>
    [SerializeField]
    private string soundToPlay = string.Empty;

    public void Awake()
    {
        // Done in Awake because Unity runs Awake before OnEnable, so the dispatcher exists when
        // the listener is added. A new component is added even if one is already present.
        inputDetectable = gameObject.AddComponent<InputDetectable>();
    }

    public void OnEnable()
    {
        inputDetectable.dispatcher.AddListener(InputEvent.DOWN, Clicked);
    }

    public void OnDisable()
    {
        inputDetectable.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
    }

    private void Clicked()
    {
        PlaySound();
    }

    private void PlaySound()
    {
        // No completion callback is passed.
        SoundEventData soundEventData = new SoundEventData(soundToPlay, null);

        GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);
    }

}
