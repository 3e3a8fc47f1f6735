// Engine stand-in: UnityEngine.Events.UnityEvent (a serializable list of callbacks; the UnityAction delegates are in Core/Events.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>
	/// A parameterless event. Listeners added at run time are not copied with the object; the
	/// inspector's persistent calls (a method by name on an object, which the host adds with
	/// EngineHost.AddPersistentCall) are, pointing at the copied objects.
	/// </summary>
	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] private List<UnityAction> listeners;
		private List<Object> callTargets = new List<Object>();
		private List<string> callMethods = new List<string>();

		public UnityEvent()
		{
		}

		public void AddListener(UnityAction call)
		{
			if (listeners == null)
			{
				listeners = new List<UnityAction>();
			}
			listeners.Add(call);
		}

		internal void AddPersistentCall(Object target, string methodName)
		{
			callTargets.Add(target);
			callMethods.Add(methodName);
		}

		/// <summary>Calls the persistent calls, then every listener in the order added.</summary>
		public void Invoke()
		{
			for (int i = 0; i < callTargets.Count; i++)
			{
				if (callTargets[i] != null)
				{
					EngineHost.CallMessage(callTargets[i], callMethods[i]);
				}
			}
			if (listeners == null)
			{
				return;
			}
			foreach (UnityAction call in listeners.ToArray())
			{
				call();
			}
		}
	}
}

namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>Adds a persistent call to the event (a method by name on an object), as the inspector stores it in a scene or prefab.</summary>
		public static void AddPersistentCall(Events.UnityEvent unityEvent, Object target, string methodName)
		{
			unityEvent.AddPersistentCall(target, methodName);
		}
	}
}
