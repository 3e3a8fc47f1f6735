/*
 * Base class for models that announce property changes to the whole application. DispatchChange
 * packs the property name, old value, new value and source into PropertyChangeEventData and sends
 * it on the injected cross-context dispatcher. The dispatcher arrives by injection, so
 * DispatchChange can only work after injection has set it.
 */
using System;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.api;
using strange.extensions.context.api;

namespace com.eltetro
{
	public class AbstractModel : IModel
	{
		// Properties
		[Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
		public IEventDispatcher crossContextDispatcher { get; set; }


		public AbstractModel ()
		{
		}

		protected void DispatchChange(string property = null, object oldValue = null, object newValue = null, object source = null)
		{
			// The cast to object makes the call bind to the overload that takes an event type,
			// with the standard CHANGE type.
			DispatchChange ((System.Object)PropertyChangeEvent.CHANGE, property, oldValue, newValue, source);
		}

		/// <summary>
		/// Dispatch a change event through the cross-context dispatcher
		/// </summary>
		protected void DispatchChange(System.Object type = null, string property = null, object oldValue = null, object newValue = null, object source = null)
		{
			// A null type falls back to PropertyChangeEvent.CHANGE, so callers can pass only the
			// property details.
			type = type != null ? type : PropertyChangeEvent.CHANGE;

			PropertyChangeEventData data = new PropertyChangeEventData(property, oldValue, newValue, source);

			// Send out the event to the entire application
			crossContextDispatcher.Dispatch(type, data);
		}

	}
}
