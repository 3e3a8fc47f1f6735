// Stand-in for the StrangeIoC framework: event dispatcher interface, event interface and listener callbacks.
using strange.extensions.dispatcher.api;

namespace strange.extensions.dispatcher.eventdispatcher.api
{
	/// <summary>A listener that receives the event.</summary>
	public delegate void EventCallback(IEvent evt);

	/// <summary>A listener that takes no argument.</summary>
	public delegate void EmptyCallback();

	/// <summary>
	/// An event on its way through dispatchers: the key it was sent under, its payload, and the
	/// dispatcher that first sent it.
	/// </summary>
	public interface IEvent
	{
		object type { get; set; }

		object data { get; set; }
	}

	public interface IEventDispatcher : IDispatcher
	{
		void AddListener(object eventType, EventCallback callback);

		void AddListener(object eventType, EmptyCallback callback);

		void RemoveListener(object eventType, EventCallback callback);

		void RemoveListener(object eventType, EmptyCallback callback);

		/// <summary>Sends an event again, under its own type and with its current data.</summary>
		void Dispatch(IEvent evt);
	}
}
