/*
 * A floating bubble that carries a fact: it drifts, pops on its own after a timeout, and on a
 * click grows to show the fact image while the fact's narration plays; a second click pops it. The
 * states run FadeIn, Showing, then either Grow and ShowingBig after a click or FadeOut on timeout;
 * a click in Grow or ShowingBig leads to Popping. FixedUpdate drives the timeout and the drift. In
 * FadeOut and Popping it fades the image and starts, once, a coroutine that waits for the pop
 * animation, kills tweens, raises OnDestroy and destroys the object. Fact has to be set before the
 * first click, because InputClick reads it.
 */
using System;
using Assets.scripts.game.service;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Collections;
using com.eltetro;

public class FactsBubble : MonoBehaviour
{
    /// <summary>
    /// Real-time seconds before the bubble pops itself, counted from its first FixedUpdate.
    /// </summary>
    private const float Timeout = 60f;
    private const float AlphaFadeInStep = 0.1f;
    private const float AlphaFadeOutStep = 0.1f;
    private const float MaxAlpha = 1f;

    public BoneAnimation BubbleAnimationPrefab;
    public tk2dSprite FactsImage;

    private FactsBubbleState _currentState = FactsBubbleState.FadeIn;
    /// <summary>
    /// Stays at MaxValue until the FadeIn case sets the real deadline, so no timeout can fire
    /// earlier.
    /// </summary>
    private float _timeout = float.MaxValue;

    private float _randomOffset;
    private float _speedX;
    private float _speedY;

    private InputDetectable _inputDetectable;
    private BoneAnimation _bubbleAnimation;

    /// <summary>
    /// Starts as an empty delegate so DelayDetruction can invoke it without subscribers or a null
    /// check.
    /// </summary>
    public event Action OnDestroy = () => { };

    public Fact Fact { get; set; }

    /// <summary>
    /// Lets StartPop begin the destruction coroutine once, although FixedUpdate calls it on every
    /// step in FadeOut and Popping.
    /// </summary>
    bool _popStarted;


    public void Awake()
    {
        // GetComponent does not add the component, so the object must already carry an
        // InputDetectable.
        _inputDetectable = gameObject.GetComponent<InputDetectable>();
        ObjectPool.CreatePool(BubbleAnimationPrefab);
        _bubbleAnimation = ObjectPool.Spawn(BubbleAnimationPrefab);
        _bubbleAnimation.Rewind();
        _bubbleAnimation.wrapMode = WrapMode.Once;
        _bubbleAnimation.transform.parent = transform;
        _bubbleAnimation.transform.localPosition = Vector3.zero;
        _bubbleAnimation.Play("bubble in");
        // The image stays hidden until the first click.
        FactsImage.gameObject.SetActive(false);

         _randomOffset = UnityEngine.Random.Range(-2f, 2f);
        _speedX = UnityEngine.Random.Range(-3f, 3f);
          _speedY = UnityEngine.Random.Range(-3f, 3f);
    }

    public void OnEnable()
    {
        _inputDetectable.dispatcher.AddListener(InputEvent.CLICK, InputClick);
        StartCoroutine(DispatchSoundIfBubbleIsVisibleInNextFrame("bubble_grow"));
    }

	/// <summary>
	/// Waiting to the end of the frame lets renderer visibility settle; the sound plays only if the
	/// animation has a renderer that some camera sees.
	/// </summary>
	IEnumerator DispatchSoundIfBubbleIsVisibleInNextFrame(string soundAssetName)
	{
		yield return new WaitForEndOfFrame();
		if (_bubbleAnimation.GetComponent<Renderer>() != null
				&& _bubbleAnimation.GetComponent<Renderer>().isVisible)
		{
			SoundEventData soundData = new SoundEventData(soundAssetName, null, -1f);
	        soundData.Play();
		}
	}

    public void OnDisable()
    {
        _inputDetectable.dispatcher.RemoveListener(InputEvent.CLICK, InputClick);
    }

    private void InputClick()
    {
        if (_currentState == FactsBubbleState.FadeIn || _currentState == FactsBubbleState.Showing)
        {
            Analytics.LogEvent("Fact Bubble Opened", false);
            // Marks the fact used, so the spawner's lookup for unused facts can skip it.
            Fact.Used = true;
            _currentState = FactsBubbleState.Grow;

            // The narration named "fact_" plus ImageID is dispatched from the grow sound's
            // completion callback, so it follows that sound.
            SoundEventData soundData = new SoundEventData("bubble_grow",() => {
                SoundEventData soundFrd = new SoundEventData("fact_"+Fact.ImageID, null, 1f);
                GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundFrd);
            });
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundData);
            _bubbleAnimation.Play("bubble grow");

            FactsImage.gameObject.SetActive(true);
            // Starting from zero scale lets the elastic tween grow the image from nothing after a
            // 0.2 second delay.
            FactsImage.transform.localScale = Vector3.zero;

            FactsImage.SetSprite("fact_" + Fact.ImageID);

            // HD grows the image to 2.8, otherwise 1.5; both tweens set ShowingBig when they
            // finish.
            if (Assets.Blacksmith.RetinaUtil.IsHD())
            {
                var tween = new GoTween(FactsImage.transform, 1.7f,
                    new GoTweenConfig()
                        .setEaseType(GoEaseType.ElasticOut)
                        .setDelay(0.2f)
                        .scale(new Vector3(2.8f, 2.8f, 1f), false),
                    abstractTween => { _currentState = FactsBubbleState.ShowingBig; }
                );
                Go.addTween(tween);
            }
            else
            {
                var tween = new GoTween(FactsImage.transform, 1.7f,
                new GoTweenConfig().setEaseType(GoEaseType.ElasticOut)
                .setDelay(0.2f)
                .scale(new Vector3(1.5f, 1.5f, 1f), false),
                abstractTween => { _currentState = FactsBubbleState.ShowingBig; }
                );
                Go.addTween(tween);
            }


        }
        else if (_currentState == FactsBubbleState.ShowingBig || _currentState == FactsBubbleState.Grow)
        {
            // The Popping state makes FixedUpdate fade the image and start destruction.
            _currentState = FactsBubbleState.Popping;
            _bubbleAnimation.Play("bubble pop big");

            Go.killAllTweensWithTarget(transform);

            // Shrinks the image over 0.2 seconds; stopping voice-overs keeps the narration from
            // outliving the bubble.
            FactsImage.transform.scaleTo(0.2f, Vector3.zero);
            SoundEventData soundData = new SoundEventData("bubble_pop", null);
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, soundData);
            GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.STOP_VOICE_OVERS);
        }
    }

    public void FixedUpdate()
    {
        switch (_currentState)
        {
            // FadeIn lasts one step: it sets the deadline and moves on to Showing.
            case FactsBubbleState.FadeIn:
                _timeout = Time.realtimeSinceStartup + Timeout;
                _currentState = FactsBubbleState.Showing;
                break;
            case FactsBubbleState.Showing:
            case FactsBubbleState.ShowingBig:
                // If the first step ran at t 10, the deadline is 70; after that a Showing bubble
                // plays "bubble pop" and a ShowingBig one plays "bubble pop big".
                if (Time.realtimeSinceStartup > _timeout)
                {
                    if (_currentState == FactsBubbleState.ShowingBig)
                    {
                        _bubbleAnimation.Play("bubble pop big");
                    }
                    else
                    {
                        _bubbleAnimation.Play("bubble pop");
                    }
		            StartCoroutine(DispatchSoundIfBubbleIsVisibleInNextFrame("bubble_pop"));
                    _currentState = FactsBubbleState.FadeOut;
                }
                break;
            case FactsBubbleState.FadeOut:
            case FactsBubbleState.Popping:
                // Alpha drops 0.1 a step, so a fully opaque image is clear after ten steps.
                FadeOut();
                StartPop();
                break;
        }

        // Only a bubble that has not been clicked drifts; the sine terms are applied per step, not
        // scaled by time.
        if (_currentState == FactsBubbleState.FadeIn || _currentState == FactsBubbleState.Showing)
        {
            var randomSpeedx = _speedX * Mathf.Sin((2 * Time.realtimeSinceStartup) + _randomOffset);
            var randomSpeedy = _speedY * Mathf.Sin((3 * Time.realtimeSinceStartup) + _randomOffset);
            transform.Translate(new Vector3(randomSpeedx, randomSpeedy, 0f));
        }
    }

    private void StartPop()
    {
        if (_popStarted)
        {
            return;
        }

        StartCoroutine(DelayDetruction());
        _popStarted = true;
    }

    private IEnumerator DelayDetruction()
    {
        // Checks once per frame until the pop animation stops playing.
        while (_bubbleAnimation.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        // Killing the tweens first keeps them off transforms that are about to be destroyed;
        // subscribers hear OnDestroy before the object goes.
        Go.killAllTweensWithTarget(FactsImage.transform);
        Go.killAllTweensWithTarget(transform);

        OnDestroy();
        Destroy(gameObject);
    }

    private bool FadeIn()
    {
        var currentColor = FactsImage.color;
        currentColor.a = Mathf.Min(currentColor.a + AlphaFadeInStep, MaxAlpha);
        FactsImage.color = currentColor;
        return currentColor.a >= MaxAlpha;
    }

    private bool FadeOut()
    {
        var currentColor = FactsImage.color;
        currentColor.a = Mathf.Max(currentColor.a - AlphaFadeOutStep, 0);
        FactsImage.color = currentColor;
        return currentColor.a <= 0;
    }

    private enum FactsBubbleState
    {
        FadeIn,
        Showing,
        FadeOut,
        Grow,
        ShowingBig,
        Popping
    }
}
