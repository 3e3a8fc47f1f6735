// Engine stand-in: Instantiate. A GameObject is copied with its children and components; the
// copies' serialized fields are copied, and references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		private static readonly Assembly EngineAssembly = typeof(Object).Assembly;

		internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component component = original as Component;
			if (go == null && component != null)
			{
				go = component.gameObject;
			}
			if (go == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new ReferenceComparer());
			List<KeyValuePair<Component, Component>> copies = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyObject(go, map, copies);
			root.name = go.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> pair in copies)
			{
				CopyFields(pair.Key, pair.Value, map);
			}
			if (parent != null)
			{
				EngineHost.Reparent(root.transform, parent);
			}
			if (placed)
			{
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			EngineHost.CloneCreated(root);
			if (component != null)
			{
				return map[component];
			}
			return root;
		}

		private static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> copies)
		{
			bool rect = source.transform is RectTransform;
			GameObject copy = rect ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			copy.SetActiveSilently(source.activeSelf);
			copy.layer = source.layer;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copies.Add(new KeyValuePair<Component, Component>(source.transform, copy.transform));
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.AttachComponent(cc);
				map[c] = cc;
				copies.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CopyObject(child.gameObject, map, copies);
				EngineHost.Reparent(childCopy.transform, copy.transform);
			}
			return copy;
		}

		// Copies what the engine serializes: for engine types every field but the [NonSerialized]
		// ones; for script types public and [SerializeField] fields of serializable types.
		private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == EngineAssembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral)
					{
						continue;
					}
					if (!engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
					{
						continue;
					}
					if (!engine && !Serializable(f.FieldType))
					{
						continue;
					}
					f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
				}
			}
		}

		private static bool Serializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract && !type.IsArray)
			{
				return false;
			}
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serializable(type.GetGenericArguments()[0]);
			}
			if (type.Assembly == EngineAssembly && type.IsValueType)
			{
				return true;
			}
			return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType;
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			Object obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : value;
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || depth > 7 || typeof(Delegate).IsAssignableFrom(type))
			{
				return value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					list.Add(CopyValue(item, map, depth + 1));
				}
				return list;
			}
			if (type.IsValueType && type.Assembly == EngineAssembly)
			{
				return value;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType)
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		private class ReferenceComparer : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b)
			{
				return ReferenceEquals(a, b);
			}

			public int GetHashCode(Object o)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
			}
		}
	}
}
