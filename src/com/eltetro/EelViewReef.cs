/*
 * Plays a tk2d "eelout" sprite animation and a bite sound when the proximity object is tapped,
 * then ignores further bites for two seconds. Start caches the animator and, when fishtrayOpen is
 * set, finds the FishTrayView. A bite can fire in the reef puzzle, or in the aquarium when
 * AquariumSpaw reports that "reef" should spawn and the tray is hidden.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using SmoothMoves;

namespace com.eltetro
{
public class EelViewReef : EventView {
private tk2dSpriteAnimator anim;
private bool stopEelAnimation=false;
public bool eelReefpuzzle;


void Start ()
{
	anim=GetComponent<tk2dSpriteAnimator>();

	// If fishtrayOpen is false, FishTrayView stays null and only the eelReefpuzzle branch of the
	// bite check can pass.
	if (fishtrayOpen)
	{
		//get fishtray
		FishTrayView = (FishTrayView)FindObjectOfType(typeof(FishTrayView));
	}
}
public GameObject proximityClickListener;
	private FishTrayView FishTrayView;
	public bool fishtrayOpen;
public new void OnEnable()
{
    InputDetectable proximityInputDetectable = proximityClickListener.transform.GetComponent<InputDetectable>();

    proximityInputDetectable.dispatcher.AddListener(InputEvent.DOWN, ClickInCloseProximity);
}

public new void OnDisable()
{
    InputDetectable proximityInputDetectable = proximityClickListener.transform.GetComponent<InputDetectable>();

    proximityInputDetectable.dispatcher.RemoveListener(InputEvent.DOWN, ClickInCloseProximity);
}

public void ClickInCloseProximity(IEvent evt)
{
    // The aquarium path needs no cooldown, the reef spawn flag and a found tray that is neither
    // visible nor showing; the puzzle path needs only eelReefpuzzle and no cooldown.
    if ((!stopEelAnimation && AquariumSpaw.instance.GetShouldSpawn("reef") && FishTrayView != null && !FishTrayView.TrayVisible && !FishTrayView.TrayShowing) || (eelReefpuzzle && !stopEelAnimation))
    {
        anim.Stop();
        anim.Play("eelout");
        // The cooldown starts before the sounds are sent, so taps in the next two seconds fail the
        // stopEelAnimation check.
        StartCoroutine(stopNewClick());

        SoundEventData effect = new SoundEventData("eel_bite", delegate{});
		GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, effect);
    
		// The puzzle adds the "morayeel" sound on top of "eel_bite".
		if(eelReefpuzzle)
		{
			SoundEventData effect2=new SoundEventData("morayeel",delegate {});
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,effect2);
		}
	
	}
}

private void TakeDefaultPosition()
{
}

private IEnumerator stopNewClick()
{
	stopEelAnimation = true;
	yield return  new WaitForSeconds(2f);
	stopEelAnimation = false;
}

public void Clicked(IEvent evt)
{
	anim.Stop();

}

}
}
