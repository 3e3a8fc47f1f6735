/*
 * Plays the engine-room girl's writing clip, and a configured sound if enabled, each time the
 * object's InputDetectable reports DOWN. The clip is stopped on enable, so the figure stays still
 * until the first tap.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using SmoothMoves;

namespace com.eltetro
{
public class EngineGirlView : EventView {
public BoneAnimation anim;
private ParticleSystem particles;
private float lastTap;
public bool playSound=false;
public string soundName;


internal void init()
{
}
public new void OnEnable()
{
    InputDetectable inputDetectable = transform.GetComponent<InputDetectable>();

    inputDetectable.dispatcher.AddListener(InputEvent.DOWN, Clicked);
    anim.Stop();
}

public new void OnDisable()
{
    InputDetectable inputDetectable = transform.GetComponent<InputDetectable>();

    inputDetectable.dispatcher.RemoveListener(InputEvent.DOWN, Clicked);
}

void Clicked(IEvent evt)
{
	anim.Play("engine room pink girl writing");

	// soundName is used only when playSound is set.
	if(playSound==true)
		{
			SoundEventData effect=new SoundEventData(soundName,delegate {});
				GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,effect);

		}
}

}
}
