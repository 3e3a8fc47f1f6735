// Engine stand-in: the visibility pass. A renderer is visible while an enabled camera whose culling
// mask takes its layer has its bounds in view; OnBecameVisible/OnBecameInvisible follow changes.
using UnityEngine;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>
		/// Only the min and max corners are projected to the viewport, a coarser test than Unity's
		/// culling of the whole box against the camera frustum.
		/// </summary>
		private static bool InView(Camera camera, Bounds b)
		{
			Vector3 min = camera.WorldToViewportPoint(b.min);
			Vector3 max = camera.WorldToViewportPoint(b.max);
			float x0 = Mathf.Min(min.x, max.x);
			float x1 = Mathf.Max(min.x, max.x);
			float y0 = Mathf.Min(min.y, max.y);
			float y1 = Mathf.Max(min.y, max.y);
			float z = Mathf.Max(min.z, max.z);
			return x1 >= 0f && x0 <= 1f && y1 >= 0f && y0 <= 1f && z >= camera.nearClipPlane && Mathf.Min(min.z, max.z) <= camera.farClipPlane;
		}

		static partial void UpdateVisibilityPass()
		{
			Camera[] cameras = Camera.allCameras;
			foreach (Object o in FindLiveObjects(typeof(Renderer)))
			{
				Renderer r = (Renderer)o;
				bool seen = false;
				if (r.enabled)
				{
					int layerBit = 1 << r.gameObject.layer;
					Bounds b = r.bounds;
					foreach (Camera c in cameras)
					{
						if ((c.cullingMask & layerBit) != 0 && InView(c, b))
						{
							seen = true;
							break;
						}
					}
				}
				if (seen != r.visible)
				{
					r.visible = seen;
					foreach (Component c in r.gameObject.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && !mb.destroyed && mb.awoken)
						{
							CallMessage(mb, seen ? "OnBecameVisible" : "OnBecameInvisible");
						}
					}
				}
			}
		}
	}
}
