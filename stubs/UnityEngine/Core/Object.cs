// Engine stand-in: the base of every engine object (names, ids, destroy, instantiate, find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int nextInstanceId = 1;

		// The engine keeps its bookkeeping out of the scripts' fields: here it is in properties,
		// whose private backing fields reflection over a script's fields (GetFields) does not reach.
		[field: NonSerialized] internal int instanceId { get; set; }
		[field: NonSerialized] internal bool destroyed { get; set; }
		[NonSerialized] private string objectName;

		public Object()
		{
			instanceId = nextInstanceId++;
			EngineHost.RegisterObject(this);
		}

		public virtual string name
		{
			// The name is still returned after the object is destroyed, where the engine throws a
			// MissingReferenceException.
			get { return objectName; }
			set { objectName = value; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return (destroyed ? "null" : name) + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object))
			{
				return false;
			}
			return CompareObjects(this, o);
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		private static bool CompareObjects(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b)
		{
			return CompareObjects(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !CompareObjects(a, b);
		}

		public static implicit operator bool(Object o)
		{
			return !CompareObjects(o, null);
		}

		// Called when the object is destroyed for real (end of frame or DestroyImmediate).
		internal virtual void DestroyNow()
		{
			destroyed = true;
			EngineHost.UnregisterObject(this);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj == null)
			{
				return;
			}
			EngineHost.QueueDestroy(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyObject(Object obj, float t)
		{
			Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			obj.DestroyNow();
		}

		/// <summary>
		/// The flag is ignored here, while the engine refuses to destroy an asset unless it is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			DestroyImmediate(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c != null)
			{
				go = c.gameObject;
			}
			if (go != null)
			{
				// The root of the hierarchy is marked here, while the engine only keeps root
				// objects and logs a warning when given a child.
				go.transform.root.gameObject.dontDestroyOnLoad = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Cloner.Clone(original, parent, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>The array is of the type asked for, as the engine's is (callers cast it: "as T[]").</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = EngineHost.FindLiveObjects(type);
			Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
			found.CopyTo(result);
			return result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> found = EngineHost.FindLiveObjects(typeof(T));
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = (T)found[i];
			}
			return result;
		}

		public static Object[] FindSceneObjectsOfType(Type type)
		{
			return FindObjectsOfType(type);
		}
	}
}
