/*
 * Runs the ship engine while a board interaction holds "engineHit". CLICK plays animName and sends
 * the rev sound, and RELEASE stops the engine. isclicked and playLoop carry the press and loop
 * state between the two events. The callback passed with the rev sound calls StartSoundLoop, which
 * starts the running loop only if the press is still held. Release stops any loop, plays the stop
 * sound and either plays the idle clip or switches the wrap mode.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using SmoothMoves;

namespace com.eltetro
{
public class EngineView : EventView {
public BoneAnimation anim;
private ParticleSystem particles;
private float lastTap;
private bool canReact;
public string soundName = "shiprev";
public string loopsoundName = "shiprunloop";
public string endsoundName = "shipenginestop";
public string animName = "engine fast";
public string idle = "";
public bool playSound = false;

internal void init()
{
}
public new void OnEnable()
{
    Debug.Log("ONENABLE CLICK ENGINE");
    GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, Click);
    GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.RELEASE, Release);
    anim.Stop();
}

public new void OnDisable()
{
    GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, Click);
    GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.RELEASE, Release);
}

/// <summary>
/// Set on a CLICK on engineHit and cleared on its RELEASE; StartSoundLoop reads it to see whether
/// the press is still held.
/// </summary>
bool isclicked = false;
/// <summary>
/// True while the running loop is playing, so Release stops it only once and StartSoundLoop never
/// starts a second one.
/// </summary>
bool playLoop = false;
void Release(IEvent evt)
{
    PayoffEventData data = evt.data as PayoffEventData;
    if (data.transform.name == "engineHit")
    {

        if (playLoop == true)
        {
            SoundSubmarine.StopSoundLoop("shiprunloop");
            playLoop = false;
        }
        if (playSound == true)
        {
            SoundSubmarine.PlaySound("shipenginestop", null, 0.3f);
        }

        isclicked = false;

        // An empty idle name means no clip is played on release; only the wrap mode is switched to
        // ClampForever.
        if (idle != "")
        {
            anim.Play(idle);
        }
        else
        {
            anim.wrapMode = WrapMode.ClampForever;
        }
    }
}

void StartSoundLoop()
{
    if (playSound == true)
    {
        // If the rev callback arrives after release, isclicked is false and no loop starts; if it
        // arrives twice, playLoop blocks the second start.
        if (isclicked == true && playLoop == false)
        {
            SoundSubmarine.PlaySoundLoop("shiprunloop", 0.3f);
            playLoop = true;
        }
    }
}

void Click(IEvent evt)
{
    PayoffEventData data = evt.data as PayoffEventData;
    Debug.Log(data.transform.name);
    if (data.transform.name == "engineHit")
    {
        isclicked = true;
        anim.Play(animName);
        if (playSound == true)
        {
            // StartSoundLoop runs from this callback, so the loop can start only after the rev
            // sound's callback fires.
            SoundEventData effect = new SoundEventData("shiprev", delegate { StartSoundLoop(); });
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, effect);
        }
    }
}

}
}
