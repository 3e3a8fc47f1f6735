/*
 * Makes a pufferfish react to taps. On each input DOWN, if no puff is running, it plays a sound
 * and starts a coroutine that plays the puff animation, waits for its length, then switches to the
 * idle loop. The tap listener and the animation's user-trigger delegate are added in OnEnable and
 * removed in OnDisable. Trigger tags "inflate" and "deflate" raised by the animation play matching
 * sounds.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using SmoothMoves;

namespace com.eltetro
{
public class pufferView : EventView {

	public SmoothMoves.BoneAnimation anim;
	
	/// <summary>
	/// True while a puff animation runs; taps are ignored until it is cleared.
	/// </summary>
	bool pufferClicked = false;
	public pufferView()
	{
	
	}
	
	internal void init()
	{
	}
	
    public void OnEnable()
    {
        InputDetectable input = transform.GetComponent<InputDetectable>();
        input.dispatcher.AddListener(InputEvent.DOWN, Clicked);

        anim.RegisterUserTriggerDelegate(UserTrigger);
    }

    public void OnDisable()
    {
        InputDetectable input = transform.GetComponent<InputDetectable>();
        input.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);

        anim.UnregisterUserTriggerDelegate(UserTrigger);
        // If the object is deactivated mid-wait, the coroutine stops before clearing the flag, so
        // it is reset here to accept taps again.
        pufferClicked = false;
    }

	void Clicked(IEvent evt)
	{
		// StartCoroutine runs up to the first yield at once, so the flag is already set when
		// Clicked returns and a second tap in the same frame is ignored.
		if (!pufferClicked)
		{
			SoundEventData data = new SoundEventData("pufferfish", delegate(){}, -1, "SoundFX", null, null);
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
			StartCoroutine(PlayQueuedAnimations());
		}
	}
	
	 IEnumerator PlayQueuedAnimations()
     {
         anim.Play("puffer fish");
         pufferClicked = true;
         // WaitForSeconds counts scaled time, so a changed time scale stretches or shortens the
         // wait against the clip.
         yield return new WaitForSeconds(anim["puffer fish"].length);     
         pufferClicked = false;
         anim.Stop("puffer fish");
         anim.Play("puffer fish idle");
     }
	  
	 void UserTrigger(UserTriggerEvent userTriggerEvent)
     {
        // Tags are matched exactly; any other tag plays nothing.
        if (userTriggerEvent.tag == "deflate")
        {
			SoundEventData data1 = new SoundEventData("pufferdeflate", delegate(){}, -1, "SoundFX", null, null);
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data1);
        }
        if (userTriggerEvent.tag == "inflate")
        {
			SoundEventData data2 = new SoundEventData("pufferinflate", delegate(){}, -1, "SoundFX", null, null);
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data2);
        }

     }
}
}
