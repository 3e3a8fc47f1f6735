// Stand-in for the GoKit tween library (not the plug-in): the ease and loop types the game uses, with their easing curves.
using System;

public enum GoEaseType
{
	Linear,
	SineIn,
	SineOut,
	SineInOut,
	QuadOut,
	QuadInOut,
	QuintInOut,
	BackIn,
	BackOut,
	ElasticIn,
	ElasticOut,
	Punch
}

public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}

// Maps the linear progress of a tween (0..1) to the eased progress. Back and elastic curves leave
// 0..1 on the way; Punch starts and ends at 0 (the property swings out and comes back).
internal static class GoEasing
{
	private const double BackOvershoot = 1.70158;

	public static float Evaluate(GoEaseType ease, float progress)
	{
		double t = progress;
		if (t <= 0.0)
		{
			return 0f;
		}
		if (t >= 1.0)
		{
			return ease == GoEaseType.Punch ? 0f : 1f;
		}
		switch (ease)
		{
			case GoEaseType.SineIn:
				return (float)(1.0 - Math.Cos(t * Math.PI * 0.5));
			case GoEaseType.SineOut:
				return (float)Math.Sin(t * Math.PI * 0.5);
			case GoEaseType.SineInOut:
				return (float)(0.5 * (1.0 - Math.Cos(t * Math.PI)));
			case GoEaseType.QuadOut:
				return (float)(1.0 - (1.0 - t) * (1.0 - t));
			case GoEaseType.QuadInOut:
				if (t < 0.5)
				{
					return (float)(2.0 * t * t);
				}
				return (float)(1.0 - 2.0 * (1.0 - t) * (1.0 - t));
			case GoEaseType.QuintInOut:
				if (t < 0.5)
				{
					return (float)(16.0 * Math.Pow(t, 5));
				}
				return (float)(1.0 - 16.0 * Math.Pow(1.0 - t, 5));
			case GoEaseType.BackIn:
				return (float)(t * t * ((BackOvershoot + 1.0) * t - BackOvershoot));
			case GoEaseType.BackOut:
			{
				double u = t - 1.0;
				return (float)(u * u * ((BackOvershoot + 1.0) * u + BackOvershoot) + 1.0);
			}
			case GoEaseType.ElasticIn:
			{
				// Mirror of ElasticOut: small growing wobbles, then the jump to the end value.
				double u = 1.0 - t;
				return (float)(1.0 - ElasticOut(u));
			}
			case GoEaseType.ElasticOut:
				return (float)ElasticOut(t);
			case GoEaseType.Punch:
				// Three decaying swings out and back: 0 at both ends, about 0.9 at the first peak.
				return (float)(Math.Sin(t * Math.PI * 6.0) * (1.0 - t));
			default:
				return progress;
		}
	}

	private static double ElasticOut(double t)
	{
		const double period = 0.3;
		return Math.Pow(2.0, -10.0 * t) * Math.Sin((t - period / 4.0) * (2.0 * Math.PI) / period) + 1.0;
	}
}
