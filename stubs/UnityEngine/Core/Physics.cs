// Engine stand-in: colliders with world bounds, rigidbodies that move by their velocity, and a
// physics pass that sends OnTriggerEnter/Exit and OnCollisionEnter for pairs that start or stop
// overlapping (at least one side with a Rigidbody, as the engine requires). No collision response.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public class Collision
	{
		internal Collider other;

		public Collider collider
		{
			get { return other; }
		}
	}

	public class Collider : Component
	{
		private bool enabledValue = true;
		private bool trigger;

		public bool enabled
		{
			get { return enabledValue; }
			set { enabledValue = value; }
		}

		public bool isTrigger
		{
			get { return trigger; }
			set { trigger = value; }
		}

		public Rigidbody attachedRigidbody
		{
			get { return owner != null ? owner.GetComponentInParent<Rigidbody>() : null; }
		}

		/// <summary>
		/// A collider type without its own override gets an empty box at its position here, while
		/// the engine sizes every collider's bounds to its shape.
		/// </summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		// World bounds of a local box.
		internal Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Matrix4x4 t = transform.localToWorldMatrix;
			Vector3 e = size * 0.5f;
			Bounds b = new Bounds(t.MultiplyPoint3x4(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
				b.Encapsulate(t.MultiplyPoint3x4(center + corner));
			}
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 centerValue = Vector3.zero;
		private Vector3 sizeValue = Vector3.one;

		public Vector3 center
		{
			get { return centerValue; }
			set { centerValue = value; }
		}

		public Vector3 size
		{
			get { return sizeValue; }
			set { sizeValue = value; }
		}

		public Vector3 extents
		{
			get { return sizeValue * 0.5f; }
			set { sizeValue = value * 2f; }
		}

		public override Bounds bounds
		{
			get { return WorldBox(centerValue, sizeValue); }
		}

		// As the engine does, a box added to an object that shows a mesh takes the mesh's bounds.
		internal void FitToRenderer()
		{
			Renderer renderer = GetComponent<Renderer>();
			Bounds local;
			if (renderer != null && renderer.TryGetLocalBounds(out local))
			{
				centerValue = local.center;
				sizeValue = local.size;
			}
		}
	}

	public class SphereCollider : Collider
	{
		private Vector3 centerValue = Vector3.zero;
		private float radiusValue = 0.5f;

		public Vector3 center
		{
			get { return centerValue; }
			set { centerValue = value; }
		}

		public float radius
		{
			get { return radiusValue; }
			set { radiusValue = value; }
		}

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radiusValue * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(centerValue), new Vector3(r * 2f, r * 2f, r * 2f));
			}
		}
	}

	public class Rigidbody : Component
	{
		private Vector3 velocityValue;
		private Vector3 angularVelocityValue;
		private Vector3 pendingForce;
		private float massValue = 1f;
		private bool gravity = true;
		private bool kinematic;
		private bool detect = true;
		private RigidbodyConstraints constraintsValue;

		public Vector3 velocity
		{
			get { return velocityValue; }
			set { velocityValue = value; }
		}

		public float mass
		{
			get { return massValue; }
			set { massValue = value; }
		}

		public float drag { get; set; }

		public bool useGravity
		{
			get { return gravity; }
			set { gravity = value; }
		}

		public bool isKinematic
		{
			get { return kinematic; }
			set { kinematic = value; }
		}

		public bool detectCollisions
		{
			get { return detect; }
			set { detect = value; }
		}

		public RigidbodyConstraints constraints
		{
			get { return constraintsValue; }
			set { constraintsValue = value; }
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (kinematic)
			{
				return;
			}
			switch (mode)
			{
				case ForceMode.Force:
					pendingForce += force / massValue;
					break;
				case ForceMode.Acceleration:
					pendingForce += force;
					break;
				case ForceMode.Impulse:
					velocityValue += force / massValue;
					break;
				default:
					velocityValue += force;
					break;
			}
		}

		public void AddRelativeTorque(Vector3 torque, ForceMode mode)
		{
			if (!kinematic)
			{
				// For Force and Impulse modes the torque is divided by mass here, while the engine
				// divides it by the body's inertia tensor.
				angularVelocityValue += transform.TransformDirection(mode == ForceMode.Impulse || mode == ForceMode.Force ? torque / massValue : torque);
			}
		}

		private bool Frozen(RigidbodyConstraints c)
		{
			return (constraintsValue & c) == c;
		}

		internal void Integrate(float dt)
		{
			if (kinematic)
			{
				pendingForce = Vector3.zero;
				return;
			}
			velocityValue += pendingForce * dt;
			pendingForce = Vector3.zero;
			if (gravity)
			{
				velocityValue += Physics.gravity * dt;
			}
			if (drag > 0f)
			{
				velocityValue *= Mathf.Max(0f, 1f - drag * dt);
			}
			Vector3 v = velocityValue;
			if (Frozen(RigidbodyConstraints.FreezePositionX)) v.x = 0f;
			if (Frozen(RigidbodyConstraints.FreezePositionY)) v.y = 0f;
			if (Frozen(RigidbodyConstraints.FreezePositionZ)) v.z = 0f;
			velocityValue = v;
			transform.position += v * dt;
			if (angularVelocityValue != Vector3.zero)
			{
				Vector3 w = angularVelocityValue * Mathf.Rad2Deg * dt;
				if (Frozen(RigidbodyConstraints.FreezeRotationX)) w.x = 0f;
				if (Frozen(RigidbodyConstraints.FreezeRotationY)) w.y = 0f;
				if (Frozen(RigidbodyConstraints.FreezeRotationZ)) w.z = 0f;
				transform.Rotate(w, Space.World);
			}
		}
	}

	public static class Physics
	{
		private static Vector3 gravityValue = new Vector3(0f, -9.81f, 0f);
		private static HashSet<long> overlapping = new HashSet<long>();
		private static Dictionary<long, KeyValuePair<Collider, Collider>> pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();
		private static HashSet<long> ignored = new HashSet<long>();

		public static Vector3 gravity
		{
			get { return gravityValue; }
			set { gravityValue = value; }
		}

		private static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID();
			int y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		public static void IgnoreCollision(Collider a, Collider b)
		{
			IgnoreCollision(a, b, true);
		}

		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (ignore)
			{
				ignored.Add(Key(a, b));
			}
			else
			{
				ignored.Remove(Key(a, b));
			}
		}

		private static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in EngineHost.FindLiveObjects(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.enabled)
				{
					list.Add(c);
				}
			}
			return list;
		}

		private static void Send(Collider to, string message, object arg)
		{
			foreach (Component c in to.gameObject.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && mb.gameObject.activeInHierarchy)
				{
					EngineHost.CallMessage(mb, message, arg);
				}
			}
		}

		private static Collision CollisionWith(Collider other)
		{
			Collision c = new Collision();
			c.other = other;
			return c;
		}

		// One physics step: moves the rigidbodies, then reports pairs that began or ended overlapping.
		internal static void Simulate(float dt)
		{
			// OnTriggerStay and OnCollisionStay are never sent, and the layer collision matrix is
			// not consulted, while the engine does both on each step.
			foreach (Object o in EngineHost.FindLiveObjects(typeof(Rigidbody)))
			{
				((Rigidbody)o).Integrate(dt);
			}
			List<Collider> colliders = LiveColliders();
			Bounds[] bounds = new Bounds[colliders.Count];
			for (int i = 0; i < colliders.Count; i++)
			{
				bounds[i] = colliders[i].bounds;
			}
			HashSet<long> now = new HashSet<long>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i];
					Collider b = colliders[j];
					// Overlap is judged on world axis-aligned bounds rather than on shapes, so a
					// rotated box or a sphere touches sooner than in the engine.
					if (a.gameObject == b.gameObject || !bounds[i].Intersects(bounds[j]))
					{
						continue;
					}
					Rigidbody ra = a.attachedRigidbody;
					Rigidbody rb = b.attachedRigidbody;
					// A pair whose only bodies are kinematic still gets OnCollisionEnter here,
					// while by default the engine sends no collision messages for non-trigger
					// contacts between a kinematic body and a static or kinematic one.
					if ((ra == null && rb == null) || (ra != null && ra == rb))
					{
						continue;
					}
					if ((ra != null && !ra.detectCollisions) || (rb != null && !rb.detectCollisions))
					{
						continue;
					}
					long key = Key(a, b);
					if (ignored.Contains(key))
					{
						continue;
					}
					now.Add(key);
					if (!overlapping.Contains(key))
					{
						entered.Add(new KeyValuePair<Collider, Collider>(a, b));
						pairs[key] = new KeyValuePair<Collider, Collider>(a, b);
					}
				}
			}
			List<KeyValuePair<Collider, Collider>> exited = new List<KeyValuePair<Collider, Collider>>();
			foreach (long key in overlapping)
			{
				if (!now.Contains(key))
				{
					exited.Add(pairs[key]);
					pairs.Remove(key);
				}
			}
			overlapping = now;
			foreach (KeyValuePair<Collider, Collider> p in entered)
			{
				if (p.Key.isTrigger || p.Value.isTrigger)
				{
					Send(p.Key, "OnTriggerEnter", p.Value);
					Send(p.Value, "OnTriggerEnter", p.Key);
				}
				else
				{
					Send(p.Key, "OnCollisionEnter", CollisionWith(p.Value));
					Send(p.Value, "OnCollisionEnter", CollisionWith(p.Key));
				}
			}
			foreach (KeyValuePair<Collider, Collider> p in exited)
			{
				if (p.Key == null || p.Value == null || !p.Key.gameObject.activeInHierarchy || !p.Value.gameObject.activeInHierarchy)
				{
					continue;
				}
				if (p.Key.isTrigger || p.Value.isTrigger)
				{
					Send(p.Key, "OnTriggerExit", p.Value);
					Send(p.Value, "OnTriggerExit", p.Key);
				}
				else
				{
					Send(p.Key, "OnCollisionExit", CollisionWith(p.Value));
					Send(p.Value, "OnCollisionExit", CollisionWith(p.Key));
				}
			}
		}

		internal static void ResetWorld()
		{
			overlapping.Clear();
			pairs.Clear();
			ignored.Clear();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, Mathf.Infinity, -1);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, -1);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, Mathf.Infinity, -1);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(origin, direction, out hitInfo, maxDistance, -1);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, -1);
		}

		/// <summary>
		/// The shorter overloads pass -1, which hits every layer, while the engine's default mask
		/// leaves out the Ignore Raycast layer. Each collider is tested as its world bounds box. A
		/// ray that starts inside one hits it at distance 0 with a zero normal, where the engine
		/// reports no hit for that collider.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				Bounds b = c.bounds;
				float tMin = 0f;
				float tMax = best;
				Vector3 normal = Vector3.zero;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++)
				{
					float o = origin[axis];
					float d = dir[axis];
					float lo = b.min[axis];
					float hi = b.max[axis];
					if (Mathf.Abs(d) < 1e-8f)
					{
						miss = o < lo || o > hi;
						continue;
					}
					float t1 = (lo - o) / d;
					float t2 = (hi - o) / d;
					float sign = -1f;
					if (t1 > t2)
					{
						float tmp = t1;
						t1 = t2;
						t2 = tmp;
						sign = 1f;
					}
					if (t1 > tMin)
					{
						tMin = t1;
						normal = Vector3.zero;
						normal[axis] = sign;
					}
					tMax = Mathf.Min(tMax, t2);
					miss = tMin > tMax;
				}
				if (!miss && tMin <= best)
				{
					best = tMin;
					found = true;
					hitInfo.point = origin + dir * tMin;
					hitInfo.normal = normal;
					hitInfo.distance = tMin;
					hitInfo.collider = c;
				}
			}
			return found;
		}
	}
}
