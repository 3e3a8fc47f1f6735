/*
 * Plays the cook's spoon animation, and one or two sounds, when a board CLICK interaction hits the
 * object named "cookHit". The listener is on the board context dispatcher while the view is
 * enabled, and the animation is stopped on enable.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using SmoothMoves;

namespace com.eltetro
{
public class CookView : EventView {
public BoneAnimation anim;
private ParticleSystem particles;
private float lastTap;
public bool playSound=false;
public string soundName;
public string secondSoundName;



internal void init()
{
}
public new void OnEnable()
{
	GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK,Click);
anim.Stop();
}

public new void OnDisable()
{
	GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK,Click);
}

void Click(IEvent evt)
{

// The name check below needs every CLICK payload to be a PayoffEventData; any other type gives
// null here.
PayoffEventData data = evt.data as PayoffEventData;
Debug.Log(data.transform.name);
if(data.transform.name=="cookHit")
	{
	anim.Play("kitchen spoon guy");

	if(playSound==true)
		{
			SoundEventData effect=new SoundEventData(soundName,delegate {});
				GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,effect);
	
			// The second sound is sent only when playSound is set and secondSoundName is
			// non-empty.
			if(!string.IsNullOrEmpty(secondSoundName))
				{

				SoundEventData effect2=new SoundEventData(secondSoundName,delegate {});
				GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,effect2);

				}
	
		}
	}
}

}
}
