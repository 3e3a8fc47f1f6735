// Engine stand-in: cameras convert between screen, viewport and world points from their transform
// and projection; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private bool orthographicValue;
		private float orthographicSizeValue = 5f;
		private float fieldOfViewValue = 60f;
		private float nearValue = 0.3f;
		private float farValue = 1000f;
		private float depthValue;
		private int cullingMaskValue = -1;
		private Rect rectValue = new Rect(0f, 0f, 1f, 1f);

		public bool orthographic
		{
			get { return orthographicValue; }
			set { orthographicValue = value; }
		}

		public float orthographicSize
		{
			get { return orthographicSizeValue; }
			set { orthographicSizeValue = value; }
		}

		public float nearClipPlane
		{
			get { return nearValue; }
			set { nearValue = value; }
		}

		public float farClipPlane
		{
			get { return farValue; }
			set { farValue = value; }
		}

		public float depth
		{
			get { return depthValue; }
			set { depthValue = value; }
		}

		public int cullingMask
		{
			get { return cullingMaskValue; }
			set { cullingMaskValue = value; }
		}

		public CameraClearFlags clearFlags { get; set; }

		public Color backgroundColor { get; set; }

		public TransparencySortMode transparencySortMode { get; set; }

		public Rect pixelRect
		{
			get { return new Rect(rectValue.x * Screen.width, rectValue.y * Screen.height, rectValue.width * Screen.width, rectValue.height * Screen.height); }
		}

		public int pixelWidth
		{
			get { return (int)(rectValue.width * Screen.width); }
		}

		public int pixelHeight
		{
			get { return (int)(rectValue.height * Screen.height); }
		}

		/// <summary>
		/// Read-only here and always computed from the pixel size, giving 1 when the height is
		/// zero; the engine's aspect can also be set.
		/// </summary>
		public float aspect
		{
			get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; }
		}

		public static Camera main
		{
			get
			{
				foreach (Object o in EngineHost.FindLiveObjects(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Object o in EngineHost.FindLiveObjects(typeof(Camera)))
				{
					if (((Camera)o).enabled)
					{
						list.Add((Camera)o);
					}
				}
				return list.ToArray();
			}
		}

		// Half the visible height at a distance in front of the camera.
		private float HalfHeight(float distance)
		{
			return orthographicValue ? orthographicSizeValue : distance * Mathf.Tan(fieldOfViewValue * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 local = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float h = HalfHeight(local.z);
			if (h == 0f)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(v.x * r.width + r.x, v.y * r.height + r.y, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(p));
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(w));
		}

		/// <summary>
		/// Unlike the engine, whose perspective rays start on the near plane, a perspective ray
		/// here starts at the camera's position; orthographic rays start on the near plane, as the
		/// engine's do.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearValue));
			if (orthographicValue)
			{
				return new Ray(near, transform.forward);
			}
			return new Ray(transform.position, near - transform.position);
		}
	}
}
