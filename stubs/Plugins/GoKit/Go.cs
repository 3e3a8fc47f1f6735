// Stand-in for the GoKit tween library (not the plug-in): the static entry point and the hidden object that runs the tweens each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	// The ease a new GoTweenConfig starts with.
	public static GoEaseType defaultEaseType = GoEaseType.Linear;

	private static List<AbstractGoTween> tweens = new List<AbstractGoTween>();
	private static GoTweenRunner runner;

	// Makes a tween for the target and starts it.
	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	public static void addTween(AbstractGoTween tween)
	{
		if (tween == null || tween.isComplete || !tween.isValid())
		{
			return;
		}
		EnsureRunner();
		if (!tweens.Contains(tween))
		{
			tweens.Add(tween);
		}
	}

	// Takes the tween out of the running list (it neither completes nor calls its handler).
	public static bool removeTween(AbstractGoTween tween)
	{
		return tweens.Remove(tween);
	}

	// Destroys every running tween of this target.
	public static void killAllTweensWithTarget(object target)
	{
		foreach (GoTween tween in tweensWithTarget(target))
		{
			tween.destroy();
		}
	}

	// The running tweens of this target (the flag is accepted for compatibility; there are no tween
	// collections here to look into).
	public static List<GoTween> tweensWithTarget(object target, bool traverseCollections = false)
	{
		List<GoTween> found = new List<GoTween>();
		foreach (AbstractGoTween t in tweens)
		{
			GoTween tween = t as GoTween;
			if (tween != null && ReferenceEquals(tween.target, target))
			{
				found.Add(tween);
			}
		}
		return found;
	}

	private static void EnsureRunner()
	{
		if (runner == null)
		{
			// A new runner means a fresh start (first use, or the host reset the engine): tweens
			// left from before are dropped.
			tweens.Clear();
			GameObject host = new GameObject("GoKit tween runner");
			UnityEngine.Object.DontDestroyOnLoad(host);
			runner = host.AddComponent<GoTweenRunner>();
		}
	}

	// One frame for every running tween. Tweens added during the frame start in the next one.
	internal static void Advance(float deltaTime)
	{
		AbstractGoTween[] running = tweens.ToArray();
		foreach (AbstractGoTween tween in running)
		{
			if (!tweens.Contains(tween))
			{
				continue;
			}
			bool over;
			try
			{
				over = tween.Tick(deltaTime);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				over = true;
			}
			if (over)
			{
				tweens.Remove(tween);
			}
		}
	}
}

// The hidden driver: lives on its own object kept across scene loads.
internal class GoTweenRunner : MonoBehaviour
{
	private void Update()
	{
		Go.Advance(Time.deltaTime);
	}
}
