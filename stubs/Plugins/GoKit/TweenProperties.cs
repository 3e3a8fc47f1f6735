// Stand-in for the GoKit tween library (not the plug-in): the tween properties (what a tween changes on its target).
using System;
using System.Reflection;
using UnityEngine;

// One value a tween drives. The start value is read from the target when the tween starts
// (after its delay); Apply sets the value for an eased progress (0 = start, 1 = end, may overshoot).
public abstract class AbstractTweenProperty
{
	protected bool isRelative;

	protected AbstractTweenProperty(bool isRelative)
	{
		this.isRelative = isRelative;
	}

	internal abstract void Prepare(object target);

	internal abstract void Apply(object target, float easedProgress);

	// Transform properties accept a Transform, any Component or a GameObject as the target.
	internal static Transform TransformOf(object target)
	{
		Transform t = target as Transform;
		if (t != null)
		{
			return t;
		}
		Component c = target as Component;
		if (c != null)
		{
			return c.transform;
		}
		GameObject go = target as GameObject;
		if (go != null)
		{
			return go.transform;
		}
		return null;
	}

	internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
	{
		return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
	}
}

public class PositionTweenProperty : AbstractTweenProperty
{
	private Vector3 endValue;
	private bool useLocalPosition;
	private Vector3 from;
	private Vector3 to;

	public PositionTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalPosition = false) : base(isRelative)
	{
		this.endValue = endValue;
		this.useLocalPosition = useLocalPosition;
	}

	internal override void Prepare(object target)
	{
		Transform t = TransformOf(target);
		if (t == null)
		{
			return;
		}
		from = useLocalPosition ? t.localPosition : t.position;
		to = isRelative ? from + endValue : endValue;
	}

	internal override void Apply(object target, float easedProgress)
	{
		Transform t = TransformOf(target);
		if (t == null)
		{
			return;
		}
		Vector3 value = Lerp(from, to, easedProgress);
		if (useLocalPosition)
		{
			t.localPosition = value;
		}
		else
		{
			t.position = value;
		}
	}
}

// Drives localScale.
public class ScaleTweenProperty : AbstractTweenProperty
{
	private Vector3 endValue;
	private Vector3 from;
	private Vector3 to;

	public ScaleTweenProperty(Vector3 endValue, bool isRelative = false) : base(isRelative)
	{
		this.endValue = endValue;
	}

	internal override void Prepare(object target)
	{
		Transform t = TransformOf(target);
		if (t == null)
		{
			return;
		}
		from = t.localScale;
		to = isRelative ? from + endValue : endValue;
	}

	internal override void Apply(object target, float easedProgress)
	{
		Transform t = TransformOf(target);
		if (t != null)
		{
			t.localScale = Lerp(from, to, easedProgress);
		}
	}
}

// Turns along the shortest arc from the start rotation to the end rotation (Euler angles or a
// Quaternion; relative ends are applied on top of the start rotation).
public class RotationTweenProperty : AbstractTweenProperty
{
	private Quaternion endValue;
	private bool useLocalRotation;
	private Quaternion from;
	private Quaternion to;

	public RotationTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalRotation = false)
		: this(Quaternion.Euler(endValue), isRelative, useLocalRotation)
	{
	}

	internal RotationTweenProperty(Quaternion endValue, bool isRelative, bool useLocalRotation) : base(isRelative)
	{
		this.endValue = endValue;
		this.useLocalRotation = useLocalRotation;
	}

	internal override void Prepare(object target)
	{
		Transform t = TransformOf(target);
		if (t == null)
		{
			return;
		}
		from = useLocalRotation ? t.localRotation : t.rotation;
		to = isRelative ? from * endValue : endValue;
	}

	internal override void Apply(object target, float easedProgress)
	{
		Transform t = TransformOf(target);
		if (t == null)
		{
			return;
		}
		Quaternion value = Quaternion.SlerpUnclamped(from, to, easedProgress);
		if (useLocalRotation)
		{
			t.localRotation = value;
		}
		else
		{
			t.rotation = value;
		}
	}
}

// Interpolates the Euler angles themselves, so an end of 720 degrees makes two full turns.
internal class EulerAnglesTweenProperty : AbstractTweenProperty
{
	private Vector3 endValue;
	private Vector3 from;
	private Vector3 to;

	public EulerAnglesTweenProperty(Vector3 endValue, bool isRelative) : base(isRelative)
	{
		this.endValue = endValue;
	}

	internal override void Prepare(object target)
	{
		Transform t = TransformOf(target);
		if (t == null)
		{
			return;
		}
		from = t.eulerAngles;
		to = isRelative ? from + endValue : endValue;
	}

	internal override void Apply(object target, float easedProgress)
	{
		Transform t = TransformOf(target);
		if (t == null)
		{
			return;
		}
		t.eulerAngles = Lerp(from, to, easedProgress);
	}
}

// Follows a GoSpline from its first node to its last. Relative nodes are offsets from the start
// position.
internal class PositionPathTweenProperty : AbstractTweenProperty
{
	private GoSpline path;
	private bool useLocalPosition;
	private Vector3 origin;

	public PositionPathTweenProperty(GoSpline path, bool isRelative, bool useLocalPosition) : base(isRelative)
	{
		this.path = path;
		this.useLocalPosition = useLocalPosition;
	}

	internal override void Prepare(object target)
	{
		Transform t = TransformOf(target);
		if (t == null)
		{
			return;
		}
		origin = isRelative ? (useLocalPosition ? t.localPosition : t.position) : Vector3.zero;
	}

	internal override void Apply(object target, float easedProgress)
	{
		Transform t = TransformOf(target);
		if (t == null || path == null)
		{
			return;
		}
		Vector3 value = origin + path.getPointOnPath(easedProgress);
		if (useLocalPosition)
		{
			t.localPosition = value;
		}
		else
		{
			t.position = value;
		}
	}
}

// Reads and writes a named float or Color member (property or field, any access) of any target.
internal class GoMemberAccess
{
	private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	private PropertyInfo property;
	private FieldInfo field;
	public bool IsValid;

	public GoMemberAccess(object target, string memberName, Type valueType)
	{
		if (target == null || string.IsNullOrEmpty(memberName))
		{
			return;
		}
		for (Type type = target.GetType(); type != null && !IsValid; type = type.BaseType)
		{
			PropertyInfo p = type.GetProperty(memberName, Flags | BindingFlags.DeclaredOnly);
			if (p != null && p.PropertyType == valueType && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
			{
				property = p;
				IsValid = true;
				break;
			}
			FieldInfo f = type.GetField(memberName, Flags | BindingFlags.DeclaredOnly);
			if (f != null && f.FieldType == valueType && !f.IsInitOnly)
			{
				field = f;
				IsValid = true;
				break;
			}
		}
		if (!IsValid)
		{
			Debug.LogWarning("GoKit: " + target.GetType().Name + " has no writable " + valueType.Name + " member named '" + memberName + "'");
		}
	}

	public object Get(object target)
	{
		return property != null ? property.GetValue(target, null) : field.GetValue(target);
	}

	public void Set(object target, object value)
	{
		if (property != null)
		{
			property.SetValue(target, value, null);
		}
		else
		{
			field.SetValue(target, value);
		}
	}
}

public class FloatTweenProperty : AbstractTweenProperty
{
	private string propertyName;
	private float endValue;
	private GoMemberAccess access;
	private float from;
	private float to;

	public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false) : base(isRelative)
	{
		this.propertyName = propertyName;
		this.endValue = endValue;
	}

	internal override void Prepare(object target)
	{
		access = new GoMemberAccess(target, propertyName, typeof(float));
		if (!access.IsValid)
		{
			return;
		}
		from = (float)access.Get(target);
		to = isRelative ? from + endValue : endValue;
	}

	internal override void Apply(object target, float easedProgress)
	{
		if (access != null && access.IsValid)
		{
			access.Set(target, from + (to - from) * easedProgress);
		}
	}
}

internal class ColorTweenProperty : AbstractTweenProperty
{
	private string propertyName;
	private Color endValue;
	private GoMemberAccess access;
	private Color from;
	private Color to;

	public ColorTweenProperty(string propertyName, Color endValue, bool isRelative) : base(isRelative)
	{
		this.propertyName = propertyName;
		this.endValue = endValue;
	}

	internal override void Prepare(object target)
	{
		access = new GoMemberAccess(target, propertyName, typeof(Color));
		if (!access.IsValid)
		{
			return;
		}
		from = (Color)access.Get(target);
		to = isRelative ? new Color(from.r + endValue.r, from.g + endValue.g, from.b + endValue.b, from.a + endValue.a) : endValue;
	}

	internal override void Apply(object target, float t)
	{
		if (access != null && access.IsValid)
		{
			Color value = new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
			access.Set(target, value);
		}
	}
}
