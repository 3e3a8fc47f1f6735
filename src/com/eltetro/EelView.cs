/*
 * Reacts to taps on the eel itself and on a separate proximity object. A tap on the eel only sends
 * the "morayeel" sound. A tap on proximityClickListener cuts off the current clip, plays the "eel"
 * bite, queues "idle" after it and sends "eel_bite". Both listeners are added in OnEnable and
 * removed in OnDisable, so proximityClickListener must be assigned and carry an InputDetectable.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections;
using SmoothMoves;

namespace com.eltetro
{
public class EelView : EventView {
public BoneAnimation anim;
private bool stopEelAnimation=false;

void Start ()
{
 anim.Play("idle");
}
public GameObject proximityClickListener;
public new void OnEnable()
{
    InputDetectable inputDetectable = transform.GetComponent<InputDetectable>();
    InputDetectable proximityInputDetectable = proximityClickListener.transform.GetComponent<InputDetectable>();

    inputDetectable.dispatcher.AddListener(InputEvent.DOWN, Clicked);
    proximityInputDetectable.dispatcher.AddListener(InputEvent.DOWN, ClickInCloseProximity);
}

public new void OnDisable()
{
    InputDetectable inputDetectable = transform.GetComponent<InputDetectable>();
    InputDetectable proximityInputDetectable = proximityClickListener.transform.GetComponent<InputDetectable>();

    inputDetectable.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
    proximityInputDetectable.dispatcher.RemoveListener(InputEvent.DOWN, ClickInCloseProximity);
}

public void ClickInCloseProximity(IEvent evt)
{
    // The bite is skipped while stopEelAnimation is true, which stopNewClick holds for two
    // seconds.
    if (!stopEelAnimation)
    {
        anim.Stop();
        // PlayNow starts the bite at once; CompleteOthers makes "idle" wait until "eel" has
        // finished, which puts the eel back in its resting loop.
        anim.PlayQueued("eel", QueueMode.PlayNow);
        anim.PlayQueued("idle", QueueMode.CompleteOthers);

        SoundEventData effect = new SoundEventData("eel_bite", delegate{});
		GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, effect);
    }
}

private void TakeDefaultPosition()
{
}

private IEnumerator stopNewClick()
{
	// The flag is raised before the wait and cleared after two seconds, making a two-second
	// cooldown.
	stopEelAnimation = true;
	yield return  new WaitForSeconds(2f);
	stopEelAnimation = false;
}

public void Clicked(IEvent evt)
{
SoundEventData effect=new SoundEventData("morayeel",delegate {});
	GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,effect);

}

}
}
