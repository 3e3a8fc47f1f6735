using UnityEngine;
using System;

/// <summary>
/// Insets for UniWebView display area.
/// </summary>
[Serializable]
public class UniWebViewEdgeInsets {
	
	/// <summary>
	/// Constructs a new <see cref="UniWebViewEdgeInsets"/> with specified values.
	/// </summary>
	/// <param name="aTop">A top.</param>
	/// <param name="aLeft">A left.</param>
	/// <param name="aBottom">A bottom.</param>
	/// <param name="aRight">A right.</param>
	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) {
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
	public int top;
	public int left;
	public int bottom;
	public int right;

	/// <summary>
	/// Sums the four sides, so insets that are equal under Equals always share a hash; e.g.
	/// (1,2,3,4) and (4,3,2,1) both hash 10.
	/// </summary>
	public override int GetHashCode() {
		return (top + left + bottom + right).GetHashCode();
	}

	public override bool Equals(object obj) {
		// Only the exact same runtime type compares equal, so a subclass instance never matches a
		// base instance.
		if (obj == null || GetType() != obj.GetType()) {
			return false;
		}
		UniWebViewEdgeInsets inset = (UniWebViewEdgeInsets)obj;
		return top == inset.top && left == inset.left && bottom == inset.bottom && right == inset.right;
	}

	public static bool operator==(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
		return object.Equals(inset1, inset2);
	}
	
	public static bool operator!=(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
		return !object.Equals(inset1, inset2);
	}
}
