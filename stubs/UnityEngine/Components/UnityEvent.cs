// Engine stand-in: UnityEngine.Events.UnityEvent (a serializable list of callbacks; the UnityAction delegates are in Core/Events.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>
	/// A parameterless event. Listeners added at run time are not copied with the object (the
	/// engine keeps only the inspector's persistent calls, and there are none here).
	/// </summary>
	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] private List<UnityAction> listeners;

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

		public void RemoveListener(UnityAction call)
		{
			if (listeners != null)
			{
				listeners.Remove(call);
			}
		}

		public void RemoveAllListeners()
		{
			listeners = null;
		}

		/// <summary>Calls every listener in the order added.</summary>
		public void Invoke()
		{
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
