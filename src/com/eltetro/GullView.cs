/*
 * Plays one of three seagull squawk clips when a board CLICK hits "grull1Hit", "grull2Hit" or
 * "grull3Hit", each with the same optional sound. The listener is on the board context dispatcher
 * while enabled, and the animation is stopped on enable.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using SmoothMoves;

namespace com.eltetro
{
public class GullView : EventView {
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
	GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK,Click);
anim.Stop();
}

public new void OnDisable()
{
	GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK,Click);
}

void Click(IEvent evt)
{

// Every CLICK payload is read as a PayoffEventData; another type gives null here.
PayoffEventData data = evt.data as PayoffEventData;
Debug.Log(data.transform.name);
// The three checks test the same name against different strings, so at most one branch runs per
// click, and other names do nothing.
if(data.transform.name=="grull1Hit")
	{
	anim.Play("big sqwuak");

	if(playSound==true)
		{
			SoundEventData effect=new SoundEventData(soundName,delegate {});
				GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,effect);
	
		}
	}

if(data.transform.name=="grull2Hit")
	{
	anim.Play("seagull sqwuak right");

	if(playSound==true)
		{
			SoundEventData effect=new SoundEventData(soundName,delegate {});
				GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,effect);
	
		}
	}

if(data.transform.name=="grull3Hit")
	{
	anim.Play("seagull left");

	if(playSound==true)
		{
			SoundEventData effect=new SoundEventData(soundName,delegate {});
				GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY,effect);
	
		}
	}

}
}
}
