/*
 * Tests whether a 2D point lies strictly inside a Bounds on x and y, ignoring z; a point exactly
 * on an edge returns false.
 */
using UnityEngine;

namespace Assets.scripts.core.extensions
{
	public static class BoundsExtensions
	{
	
		public static bool Contains2D(this Bounds self, Vector2 point) {
			if (point.x > self.center.x - self.extents.x &&
				point.x < self.center.x + self.extents.x &&
				point.y > self.center.y - self.extents.y &&
				point.y < self.center.y + self.extents.y) {
				return true;
			}
			return false;
		}
	}
}
