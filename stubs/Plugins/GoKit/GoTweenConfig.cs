// Stand-in for the GoKit tween library (not the plug-in): the fluent description of a tween (properties, ease, delay, loops, completion).
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	internal List<AbstractTweenProperty> tweenProperties = new List<AbstractTweenProperty>();
	internal float delay;
	internal int iterations = 1;
	internal GoLoopType loopType = GoLoopType.RestartFromBeginning;
	internal Action<AbstractGoTween> onCompleteHandler;

	// Taken from Go.defaultEaseType when the config is made; a tween copies it when it is made.
	public GoEaseType easeType = Go.defaultEaseType;

	// World position.
	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new PositionTweenProperty(endValue, isRelative, false));
	}

	// Local scale; a float means the same value on all three axes.
	public GoTweenConfig scale(float endValue, bool isRelative = false)
	{
		return scale(new Vector3(endValue, endValue, endValue), isRelative);
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new ScaleTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig eulerAngles(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new EulerAnglesTweenProperty(endValue, isRelative));
	}

	// World rotation, along the shortest arc.
	public GoTweenConfig rotation(Quaternion endValue, bool isRelative = false)
	{
		return addTweenProperty(new RotationTweenProperty(endValue, isRelative, false));
	}

	public GoTweenConfig positionPath(GoSpline path, bool isRelative = false, bool useLocalPosition = false)
	{
		return addTweenProperty(new PositionPathTweenProperty(path, isRelative, useLocalPosition));
	}

	// A float property or field of the target, found by name.
	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		return addTweenProperty(new FloatTweenProperty(propertyName, endValue, isRelative));
	}

	// A Color property or field of the target, found by name.
	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
	{
		return addTweenProperty(new ColorTweenProperty(propertyName, endValue, isRelative));
	}

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProp)
	{
		if (tweenProp != null)
		{
			tweenProperties.Add(tweenProp);
		}
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	// Seconds to wait before the tween starts; waited once, not before every iteration.
	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	// Number of runs; -1 repeats forever (the tween then never completes).
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType = GoLoopType.RestartFromBeginning)
	{
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}
}
