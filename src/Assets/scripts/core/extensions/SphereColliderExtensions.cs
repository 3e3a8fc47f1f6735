/*
 * Measures the full 3D distance from the collider's transform position to the point, and counts a
 * point exactly on the radius as inside.
 */
using UnityEngine;
namespace Assets.scripts.core.extensions
{
	public static class SphereColliderExtensions
	{
	    public static bool Contains2D(this SphereCollider self, Vector3 point) {
			if (Vector3.Distance(self.transform.position, point) <= self.radius) {
				return true;
			}
			return false;
		}
	}
}
