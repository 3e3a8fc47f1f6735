/*
 * Plays a sound whenever the sibling SkeletonAnimation fires the Spine event named in the
 * inspector. Start keeps polling until that component is found, then subscribes to its state's
 * Event; OnDestroy unsubscribes.
 */
using UnityEngine;
using System.Collections;

using com.eltetro;

public class SkeletonAnimationEventSoundPlayer : MonoBehaviour 
{
    /// <summary>
    /// Lets the inspector offer Spine event names for this field.
    /// </summary>
    [SpineEventName]
    [SerializeField]
    private string eventName;

    [SerializeField]
    private string soundName;

    private SkeletonAnimation skeletonAnimation;

    private IEnumerator Start()
    {
        // Retries at each end of frame. If no SkeletonAnimation ever appears, the coroutine never
        // subscribes and keeps running.
        while (skeletonAnimation == null)
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
            yield return new WaitForEndOfFrame();
        }

        skeletonAnimation = GetComponent<SkeletonAnimation>();
        skeletonAnimation.state.Event += SkeletonAnimationEvent;
    }

    private void OnDestroy()
    {
        // Skipped when no animation was found, since no handler was ever attached.
        if (skeletonAnimation != null)
        {
            skeletonAnimation.state.Event -= SkeletonAnimationEvent;
        }
    }

    private void SkeletonAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event spineEvent)
    {
        // The subscription stays while the component is disabled, so events still arrive and are
        // ignored here.
        if (enabled)
        {
            if (spineEvent.Data.Name == eventName)
            {
                // Dispatches with an empty completion callback.
                SoundEventData soundEventData = new SoundEventData(soundName, () => { });

                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);
            }
        }
    }

}
