// Engine stand-in: components, behaviours, MonoBehaviour (coroutines, Invoke) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		// Bookkeeping in properties, as in Object.
		[field: NonSerialized] internal GameObject owner { get; set; }

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner != null ? owner.transformComponent : null; }
		}

		public override string name
		{
			get { return owner != null ? owner.name : base.name; }
			set
			{
				if (owner != null)
				{
					owner.name = value;
				}
			}
		}

		public bool CompareTag(string t)
		{
			return owner.CompareTag(t);
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(string typeName)
		{
			return owner.GetComponent(typeName);
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return owner.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName)
		{
			owner.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			owner.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			owner.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			owner.SendMessage(methodName, value, options);
		}

		internal override void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			// Destroying a Transform returns here without a word, unlike Unity, which refuses it
			// and logs an error saying to destroy the GameObject instead.
			if (this is Transform)
			{
				return;
			}
			EngineHost.DestroyComponent(this);
		}
	}

	public class Behaviour : Component
	{
		private bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
				{
					return;
				}
				enabledValue = value;
				EngineHost.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledValue && owner != null && owner.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Bookkeeping in properties, as in Object.
		[field: NonSerialized] internal bool awoken { get; set; }
		[field: NonSerialized] internal bool started { get; set; }
		[field: NonSerialized] internal bool onEnableCalled { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return CoroutineScheduler.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = EngineHost.InvokeForEnumerator(this, methodName, value);
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return CoroutineScheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			CoroutineScheduler.Stop(this, methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			CoroutineScheduler.Stop(routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			CoroutineScheduler.Stop(this, routine);
		}

		public void StopAllCoroutines()
		{
			CoroutineScheduler.StopAll(this);
		}

		public void Invoke(string methodName, float time)
		{
			EngineHost.ScheduleInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			EngineHost.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineHost.CancelInvoke(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class ScriptableObject : Object
	{
		public ScriptableObject()
		{
		}

		internal override void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			EngineHost.CallMessage(this, "OnDisable");
			EngineHost.CallMessage(this, "OnDestroy");
			base.DestroyNow();
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			EngineHost.ScriptableCreated(so);
			return so;
		}

		public static ScriptableObject CreateInstance(string className)
		{
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(className);
				if (t != null)
				{
					return CreateInstance(t);
				}
			}
			return null;
		}
	}
}
