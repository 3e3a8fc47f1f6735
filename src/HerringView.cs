/*
 * Animates a fish model and requests sounds through the main context dispatcher, driven by board
 * interaction events and frame-change notices. Start and OnDestroy hold the frame and
 * puzzle-continue listeners for the object's whole lifetime, while OnEnable and OnDisable attach
 * the touch handlers only while the component is active. Click and TouchDown both receive CLICK.
 * TouchDown records when the "notes" object was pressed, so that TouchUp can treat a release
 * within 0.3 s as a tap. UpdateTouch maps the horizontal position of a drag to numbered note
 * sounds, throttled by noteSoundInterval.
 */
using System;
using UnityEngine;
using com.eltetro;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections.Generic;

public class HerringView : strange.extensions.mediation.impl.EventView
{
    //  CLASS VARIABLES
    //====================================
    public SmoothMoves.BoneAnimation anim;
    ParticleSystem particles;
    float lastTap;
    InputDetectable inputDetectable;
    /// <summary>
    /// Time of the last note sound, compared against Time.timeSinceLevelLoad to throttle drag
    /// notes.
    /// </summary>
    float lastNoteSoundEmitedTime;
    /// <summary>
    /// Set by TouchDown when "notes" is pressed and read by TouchUp to measure how long the press
    /// lasted.
    /// </summary>
    float lastNotesTouchDownTime;

    /// <summary>
    /// Minimum seconds between two drag notes; at 0.15 a continuous drag yields at most about six
    /// or seven notes per second.
    /// </summary>
    float noteSoundInterval = 0.15f;

    internal void init()
    {

    }

    public void Start()
    {
        // These listeners are removed only in OnDestroy, so they keep firing while the component
        // is disabled, unlike the touch handlers.
        GameScene.MAIN.contextDispatcher.AddListener("DidContinuePuzzle", DidContinuePuzzle);
        GameScene.BOARD.contextDispatcher.AddListener("WillLoadNextFrame", WillLoadNextFrame);
    }

    public void OnDestroy()
    {
        GameScene.BOARD.contextDispatcher.RemoveListener("WillLoadNextFrame", WillLoadNextFrame);
        GameScene.MAIN.contextDispatcher.RemoveListener("DidContinuePuzzle", DidContinuePuzzle);
    }

    public void OnEnable()
    {
        // Click and TouchDown are both registered for CLICK, so every click runs both: one plays
        // part animations, the other records press time.
        GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, Click);
        GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.UPDATE, UpdateTouch);
        GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.CLICK, TouchDown);
        GameScene.BOARD.contextDispatcher.AddListener(InteractionEvent.RELEASE, TouchUp);
    }

    public void OnDisable()
    {
        GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, Click);
        GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.UPDATE, UpdateTouch);
        GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.CLICK, TouchDown);
        GameScene.BOARD.contextDispatcher.RemoveListener(InteractionEvent.RELEASE, TouchUp);
    }

    void WillLoadNextFrame(IEvent frameEvent)
    {
        // The frame event must carry a boxed int; any other payload type throws an
        // InvalidCastException here.
        int frame = (int)frameEvent.data;
        // From frame 1 the fish is pushed back to z = 300 and its own input is switched off, and
        // the "schoolHitbox" child takes over input; a missing child makes hitbox null and the
        // next line throws.
        if (frame == 1) {
            transform.position = new Vector3(transform.position.x, transform.position.y, 300f);
            GetComponent<Collider>().enabled = false;
            GetComponent<InputDetectable>().enabled = false;

            var hitbox = transform.FindChild("schoolHitbox");
            hitbox.GetComponent<Collider>().enabled = true;
            hitbox.GetComponent<InputDetectable>().enabled = true;
        }
    }

    void DidContinuePuzzle(IEvent payload)
    {
        // GetComponentsInChildren also returns this object's own InputDetectable, so it is
        // disabled here too and must be re-enabled after the loop; reversing the order would leave
        // it off.
        var schoolInputDetectables = GetComponentsInChildren<InputDetectable>();
        foreach (var inputDetectable in schoolInputDetectables) {
            inputDetectable.enabled = false;
        }

        GetComponent<Collider>().enabled = true;
        GetComponent<InputDetectable>().enabled = true;
    }

    private void Tap()
    {

        // Range with ints excludes the upper bound, giving 0 to count−1, which indexes the clip
        // names gathered below in enumeration order; with no clips, Range(0, 0) returns 0 and
        // clips[0] throws.
        int index = UnityEngine.Random.Range(0, GetComponent<Animation>().GetClipCount());
        List<string> clips = new List<string>();
        foreach (AnimationState state in GetComponent<Animation>()) {
            clips.Add(state.name);
        }

        GetComponent<Animation>().Play(clips[index]);

        var soundEventData = new SoundEventData("herring_name", category: "SoundFX");
        GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);
    }


    void UpdateTouch(IEvent e)
    {
        if (Time.timeSinceLevelLoad > lastNoteSoundEmitedTime + noteSoundInterval) {
            lastNoteSoundEmitedTime = Time.timeSinceLevelLoad;
            InputTouch touch = (InputTouch)e.data;
            // Box in normalized screen coordinates spanning x 0.2 to 0.8 and y 0.2 to 0.5; touches
            // outside it play no note but still reset the throttle.
            Bounds b = new Bounds(new Vector3(0.5f, 0.35000002f), new Vector3(0.6f, 0.3f));

            Vector2 touchPoint = new Vector2(touch.position.x / Screen.width, touch.position.y / Screen.height);
            if (b.Contains(touchPoint)) {
                // Maps x across the box to 0..1 and then to 0..8, giving nine notes: x = 0.5 gives
                // 0.5 × 8 = 4, so "note4"; x = 0.2 gives "note0"; x = 0.8 gives "note8".
                float newNote = (touchPoint.x - 0.2f) / 0.6f;

                newNote *= 8;
                int noteToPlay = Mathf.RoundToInt(newNote);

                PlaySound("note" + noteToPlay);
            }
        }

    }
    void Click(IEvent e)
    {
        // The payload must be a PayoffEventData; otherwise the as-cast yields null and reading
        // data.transform throws.
        PayoffEventData data = e.data as PayoffEventData;
        Debug.Log("# HerringView.Click() e.Data = " + data.transform.name);
        // Parts are matched by transform name; an unknown name does nothing, and "anal fin" and
        // "mouth" animate without a sound.
        if (data.transform.name == "tail") {
            anim.Play("tail fast");
            PlaySound("herring_caudalfin");
        } else if (data.transform.name == "front flipper") {
            anim.Play("front flipper");
            PlaySound("herring_frontflipper");
        } else if (data.transform.name == "bottom fin") {
            anim.Play("bottom fin");
            PlaySound("herring_bottomfin");
        } else if (data.transform.name == "top fin") {
            anim.Play("top fin");
            PlaySound("herring_topfin");
        } else if (data.transform.name == "anal fin") {
            anim.Play("anal fin");
        } else if (data.transform.name == "mouth") {
            anim.Play("mouth");
        } else if (data.transform.name == "gills") {
            anim.Play("gills");
            PlaySound("herring_gills");
        }
    }


    void TouchDown(IEvent e)
    {
        PayoffEventData data = e.data as PayoffEventData;

        if (data.transform.name == "notes") {
            lastNotesTouchDownTime = Time.timeSinceLevelLoad;
        }
    }

    void TouchUp(IEvent e)
    {
        PayoffEventData data = e.data as PayoffEventData;
        // Only a quick release plays: a press at 10.0 s and a release at 10.25 s plays the sound,
        // while a release at 10.4 s does not.
        if (data.transform.name == "notes" && Time.timeSinceLevelLoad - lastNotesTouchDownTime < 0.3f) {
            PlaySound("herring_scales");
        }
    }

    void PlaySound(string soundName, Action callback = null)
    {
        // The optional callback is passed through unchanged, so callers that omit it send null.
        var soundEventData = new SoundEventData(soundName, callback, 1f);
        GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundEventData);
    }

}
