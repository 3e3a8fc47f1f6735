// Stand-in for the GoKit tween library (not the plug-in): the Transform shortcuts that start a tween.
using UnityEngine;

public static class GoKitTweenExtensions
{
	// Tweens the world position, with the current Go.defaultEaseType.
	public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().position(endValue, isRelative));
	}

	// Tweens the local scale, with the current Go.defaultEaseType.
	public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative));
	}
}
