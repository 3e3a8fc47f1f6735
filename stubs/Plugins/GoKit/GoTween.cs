// Stand-in for the GoKit tween library (not the plug-in): tweens and their timing (delay, iterations, loop type, completion).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractGoTween
{
	public GoEaseType easeType;

	private float duration;
	private float delay;
	private int iterations;
	private GoLoopType loopType;

	private Action<AbstractGoTween> onCompleteHandler;
	private float elapsed;
	private bool started;
	private bool completed;
	private bool destroyed;

	protected AbstractGoTween(float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete)
	{
		if (config == null)
		{
			config = new GoTweenConfig();
		}
		this.duration = duration;
		delay = config.delay;
		iterations = config.iterations;
		loopType = config.loopType;
		easeType = config.easeType;
		onCompleteHandler = config.onCompleteHandler;
		if (onComplete != null)
		{
			onCompleteHandler += onComplete;
		}
	}

	public bool isComplete
	{
		get { return completed; }
	}

	// Replaces the completion handler(s) given by the config or the constructor.
	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
	}

	// Stops the tween where it is, without calling its completion handler.
	public void destroy()
	{
		destroyed = true;
		Go.removeTween(this);
	}

	// False once the tween was destroyed or its target object is gone.
	public virtual bool isValid()
	{
		return !destroyed;
	}

	// For `yield return StartCoroutine(tween.waitForCompletion())`: ends when the tween completes or
	// is destroyed.
	public IEnumerator waitForCompletion()
	{
		while (!completed && isValid())
		{
			yield return null;
		}
	}

	protected abstract void OnStart();

	protected abstract void Apply(float easedProgress);

	// Advances the tween by deltaTime; returns true when it is over (completed or invalid).
	internal bool Tick(float deltaTime)
	{
		if (completed || !isValid())
		{
			return true;
		}
		elapsed += deltaTime;
		float active = elapsed - delay;
		if (active < 0f)
		{
			return false;
		}
		if (!started)
		{
			started = true;
			OnStart();
		}

		bool finished;
		int iteration;
		float progress;
		if (duration <= 0f)
		{
			finished = true;
			iteration = Mathf.Max(iterations - 1, 0);
			progress = 1f;
		}
		else if (iterations >= 0 && active >= duration * Mathf.Max(iterations, 1))
		{
			finished = true;
			iteration = Mathf.Max(iterations, 1) - 1;
			progress = 1f;
		}
		else
		{
			finished = false;
			iteration = (int)(active / duration);
			progress = (active - iteration * duration) / duration;
		}
		if (loopType == GoLoopType.PingPong && iteration % 2 == 1)
		{
			progress = 1f - progress;
		}
		Apply(GoEasing.Evaluate(easeType, progress));

		if (finished)
		{
			completed = true;
			Go.removeTween(this);
			if (onCompleteHandler != null)
			{
				onCompleteHandler(this);
			}
		}
		return finished;
	}
}

public class GoTween : AbstractGoTween
{
	private object targetObject;
	private List<AbstractTweenProperty> tweenProperties;

	// A tween made this way waits for Go.addTween; Go.to makes and adds one.
	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
		: base(duration, config, onComplete)
	{
		targetObject = target;
		tweenProperties = config != null ? new List<AbstractTweenProperty>(config.tweenProperties) : new List<AbstractTweenProperty>();
	}

	public object target
	{
		get { return targetObject; }
	}

	// A target that is an engine object must still exist.
	public override bool isValid()
	{
		if (!base.isValid())
		{
			return false;
		}
		if (targetObject is UnityEngine.Object)
		{
			return (UnityEngine.Object)targetObject != null;
		}
		return true;
	}

	protected override void OnStart()
	{
		foreach (AbstractTweenProperty p in tweenProperties)
		{
			p.Prepare(targetObject);
		}
	}

	protected override void Apply(float easedProgress)
	{
		foreach (AbstractTweenProperty p in tweenProperties)
		{
			p.Apply(targetObject, easedProgress);
		}
	}
}
