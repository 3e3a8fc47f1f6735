// Stand-in for the GoKit tween library (not the plug-in): a path through points for positionPath tweens.
using System.Collections.Generic;
using UnityEngine;

// A smooth (Catmull-Rom) curve through every node, from the first to the last. Progress is spread
// over the sections by their straight length, so the speed stays about even.
public class GoSpline
{
	private Vector3[] nodes;
	private float[] sectionEnds;

	public GoSpline(Vector3[] nodes)
	{
		this.nodes = nodes != null ? (Vector3[])nodes.Clone() : new Vector3[0];
		MeasureSections();
	}

	public GoSpline(List<Vector3> nodes) : this(nodes != null ? nodes.ToArray() : null)
	{
	}

	private void MeasureSections()
	{
		int sections = Mathf.Max(nodes.Length - 1, 0);
		sectionEnds = new float[sections];
		float total = 0f;
		for (int i = 0; i < sections; i++)
		{
			total += Vector3.Distance(nodes[i], nodes[i + 1]);
			sectionEnds[i] = total;
		}
		for (int i = 0; i < sections; i++)
		{
			sectionEnds[i] = total > 0f ? sectionEnds[i] / total : (i + 1) / (float)sections;
		}
	}

	// The point at progress t (0 = first node, 1 = last node; values outside are clamped).
	public Vector3 getPointOnPath(float t)
	{
		if (nodes.Length == 0)
		{
			return Vector3.zero;
		}
		if (nodes.Length == 1)
		{
			return nodes[0];
		}
		t = Mathf.Clamp01(t);
		int section = 0;
		while (section < sectionEnds.Length - 1 && t > sectionEnds[section])
		{
			section++;
		}
		float start = section == 0 ? 0f : sectionEnds[section - 1];
		float span = sectionEnds[section] - start;
		float local = span > 0f ? (t - start) / span : 1f;

		Vector3 p1 = nodes[section];
		Vector3 p2 = nodes[section + 1];
		// The missing neighbours at both ends are mirrored, so the curve leaves and reaches the
		// end nodes heading along the path.
		Vector3 p0 = section > 0 ? nodes[section - 1] : p1 + (p1 - p2);
		Vector3 p3 = section + 2 < nodes.Length ? nodes[section + 2] : p2 + (p2 - p1);
		return CatmullRom(p0, p1, p2, p3, local);
	}

	private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}
}
