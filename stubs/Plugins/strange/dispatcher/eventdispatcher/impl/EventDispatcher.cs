// Stand-in for the StrangeIoC framework: event dispatcher.
using System;
using System.Collections.Generic;
using strange.framework.api;
using strange.framework.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
	/// <summary>
	/// Synchronous, re-entrant event dispatcher. Keys match by Equals (a boxed enum only matches the
	/// same enum type and value). Listeners of a key are kept in a SemiBinding (MANY, unique values):
	/// they run in the order they were added, adding the same callback twice keeps one, and a
	/// listener removed while an event is under way is not called any more by that event. Listeners
	/// added during a dispatch only hear later events.
	/// </summary>
	public class EventDispatcher : IEventDispatcher
	{
		private readonly Dictionary<object, SemiBinding> listeners = new Dictionary<object, SemiBinding>();

		public EventDispatcher()
		{
		}

		public void AddListener(object eventType, EventCallback callback)
		{
			addCallback(eventType, callback);
		}

		public void AddListener(object eventType, EmptyCallback callback)
		{
			addCallback(eventType, callback);
		}

		public void RemoveListener(object eventType, EventCallback callback)
		{
			removeCallback(eventType, callback);
		}

		public void RemoveListener(object eventType, EmptyCallback callback)
		{
			removeCallback(eventType, callback);
		}

		public void Dispatch(object eventType)
		{
			Dispatch(eventType, null);
		}

		public void Dispatch(object eventType, object data)
		{
			// An event handed over as a plain object (through IDispatcher) is re-sent as it is.
			IEvent evt = eventType as IEvent;
			if (evt != null && data == null)
			{
				Dispatch(evt);
				return;
			}
			if (eventType == null)
			{
				return;
			}
			send(new DispatcherEvent(eventType, data));
		}

		public void Dispatch(IEvent evt)
		{
			if (evt == null || evt.type == null)
			{
				return;
			}
			send(evt);
		}

		/// <summary>
		/// Delivers one event; context dispatchers extend this to run their command bindings.
		/// </summary>
		protected virtual void send(IEvent evt)
		{
			SemiBinding binding;
			if (!listeners.TryGetValue(evt.type, out binding))
			{
				return;
			}
			// SemiBinding never changes an array it has handed out, so this is a safe snapshot.
			object[] callbacks = binding.value as object[];
			if (callbacks == null)
			{
				return;
			}
			for (int i = 0; i < callbacks.Length; i++)
			{
				Delegate callback = (Delegate)callbacks[i];
				if (!hasCallback(evt.type, callback))
				{
					// Removed by an earlier listener of this same event.
					continue;
				}
				EventCallback withEvent = callback as EventCallback;
				if (withEvent != null)
				{
					withEvent(evt);
				}
				else
				{
					((EmptyCallback)callback)();
				}
			}
		}

		private void addCallback(object eventType, Delegate callback)
		{
			if (eventType == null || callback == null)
			{
				return;
			}
			SemiBinding binding;
			if (!listeners.TryGetValue(eventType, out binding))
			{
				binding = new SemiBinding();
				binding.constraint = BindingConstraintType.MANY;
				binding.uniqueValues = true;
				listeners[eventType] = binding;
			}
			binding.Add(callback);
		}

		private void removeCallback(object eventType, Delegate callback)
		{
			if (eventType == null || callback == null)
			{
				return;
			}
			SemiBinding binding;
			if (!listeners.TryGetValue(eventType, out binding))
			{
				return;
			}
			binding.Remove(callback);
			if (binding.value == null)
			{
				listeners.Remove(eventType);
			}
		}

		private bool hasCallback(object eventType, Delegate callback)
		{
			SemiBinding binding;
			if (eventType == null || callback == null || !listeners.TryGetValue(eventType, out binding))
			{
				return false;
			}
			object[] callbacks = binding.value as object[];
			if (callbacks == null)
			{
				return false;
			}
			for (int i = 0; i < callbacks.Length; i++)
			{
				if (callback.Equals(callbacks[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The event object a Dispatch(key[, data]) creates; it lives as long as someone holds it.
		/// </summary>
		private class DispatcherEvent : IEvent
		{
			public DispatcherEvent(object type, object data)
			{
				this.type = type;
				this.data = data;
			}

			public object type { get; set; }

			public object data { get; set; }
		}
	}
}
