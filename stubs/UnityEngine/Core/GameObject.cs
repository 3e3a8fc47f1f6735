// Engine stand-in: game objects, their components, activity, tags and lookups.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal Transform transformComponent;
		[NonSerialized] internal bool dontDestroyOnLoad;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal int sceneHandle;
		private bool activeSelfValue = true;
		private int layerValue;
		private string tagValue = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, null)
		{
		}

		public GameObject(string name, params Type[] components)
		{
			base.name = name;
			sceneHandle = SceneManager.activeHandle;
			bool rect = false;
			if (components != null)
			{
				foreach (Type t in components)
				{
					if (t == typeof(RectTransform))
					{
						rect = true;
					}
				}
			}
			transformComponent = rect ? new RectTransform() : new Transform();
			AttachComponent(transformComponent);
			EngineHost.AddRoot(this);
			if (components != null)
			{
				foreach (Type t in components)
				{
					if (!typeof(Transform).IsAssignableFrom(t))
					{
						AddComponent(t);
					}
				}
			}
		}

		public Transform transform
		{
			get { return transformComponent; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset)
				{
					return false;
				}
				Transform t = transformComponent;
				while (t != null)
				{
					if (!t.gameObject.activeSelfValue)
					{
						return false;
					}
					t = t.parentTransform;
				}
				return true;
			}
		}

		public int layer
		{
			get { return layerValue; }
			// Any number is stored here, while the engine only accepts layers 0 to 31 and logs an
			// error otherwise.
			set { layerValue = value; }
		}

		public string tag
		{
			get { return tagValue; }
			// Any string is stored and later matched as plain text, while the engine rejects a tag
			// that is missing from its tag list.
			set { tagValue = value; }
		}

		public bool CompareTag(string t)
		{
			return tagValue == t;
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
			{
				return;
			}
			List<GameObject> before = EngineHost.CollectActive(this);
			activeSelfValue = value;
			EngineHost.ActivityChanged(this, before);
		}

		internal void SetActiveSilently(bool value)
		{
			activeSelfValue = value;
		}

		internal void AttachComponent(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		// A RectTransform takes the place of the plain Transform, as the engine does: same parent,
		// children and local values.
		private void ReplaceTransform(Transform replacement)
		{
			Transform old = transformComponent;
			replacement.owner = this;
			replacement.localPosition = old.localPosition;
			replacement.localRotation = old.localRotation;
			replacement.localScale = old.localScale;
			replacement.parentTransform = old.parentTransform;
			if (old.parentTransform != null)
			{
				old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = replacement;
			}
			replacement.children = old.children;
			foreach (Transform child in replacement.children)
			{
				child.parentTransform = replacement;
			}
			components[components.IndexOf(old)] = replacement;
			transformComponent = replacement;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(transformComponent is RectTransform))
				{
					ReplaceTransform(new RectTransform());
				}
				return transformComponent;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			AttachComponent(c);
			if (c is BoxCollider)
			{
				((BoxCollider)c).FitToRenderer();
			}
			EngineHost.ComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(string typeName)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c.GetType().Name == typeName)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			CollectComponents(this, list);
			return list.ToArray();
		}

		private static void CollectComponents<T>(GameObject go, List<T> list)
		{
			foreach (Component c in go.components)
			{
				if (!c.destroyed && c is T)
				{
					list.Add((T)(object)c);
				}
			}
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			WalkChildren(this, includeInactive, go => CollectComponents(go, list));
			return list.ToArray();
		}

		private static void WalkChildren(GameObject go, bool includeInactive, Action<GameObject> visit)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.isAsset)
			{
				return;
			}
			if (!includeInactive && go.isAsset && !go.activeSelfValue)
			{
				return;
			}
			visit(go);
			foreach (Transform child in go.transformComponent.children.ToArray())
			{
				WalkChildren(child.gameObject, includeInactive, visit);
			}
		}

		/// <summary>
		/// Inactive parents are searched too in this stub, while the engine's
		/// GetComponentInParent&lt;T&gt;() skips components on inactive objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			Transform t = transformComponent;
			while (t != null)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
				{
					return c;
				}
				t = t.parentTransform;
			}
			return default(T);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed)
				{
					received |= EngineHost.SendUserMessage((MonoBehaviour)c, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			return EngineHost.FindGameObject(name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike the engine, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (Object o in EngineHost.FindLiveObjects(typeof(GameObject)))
			{
				GameObject go = (GameObject)o;
				if (go.tagValue == tag)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}

		internal override void DestroyNow()
		{
			EngineHost.DestroyGameObject(this);
		}
	}
}
