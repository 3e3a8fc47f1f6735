// Stand-in for the StrangeIoC framework: views (View, EventView) and their registration with a context.
using System.Runtime.CompilerServices;
using UnityEngine;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;

namespace strange.extensions.mediation.impl
{
	/// <summary>
	/// A MonoBehaviour that registers with its context: in Awake with the context of the nearest
	/// ContextView above it (one whose context is set), or else in Start, where firstContext is the
	/// fallback; with no context at all nothing happens. Registering injects the view and, when its
	/// type is bound in the mediationBinder, adds, injects and registers its mediator. It happens
	/// once per view. OnDestroy tells the mediator (OnRemove).
	/// </summary>
	public class View : MonoBehaviour
	{
		// Kept outside the object, so a clone made by Instantiate starts unregistered.
		private static readonly ConditionalWeakTable<View, Registration> registrations = new ConditionalWeakTable<View, Registration>();

		public View()
		{
		}

		protected virtual void Awake()
		{
			registerWithContext(false);
		}

		protected virtual void Start()
		{
			registerWithContext(true);
		}

		protected virtual void OnDestroy()
		{
			Registration registration;
			if (!registrations.TryGetValue(this, out registration) || registration.mediator == null)
			{
				return;
			}
			Mediator mediator = registration.mediator;
			registration.mediator = null;
			mediator.OnRemove();
		}

		private void registerWithContext(bool finalTry)
		{
			Registration registration;
			if (registrations.TryGetValue(this, out registration))
			{
				return;
			}
			MVCSContext context = null;
			for (Transform t = transform; t != null && context == null; t = t.parent)
			{
				ContextView contextView = t.GetComponent<ContextView>();
				if (contextView != null)
				{
					context = contextView.context as MVCSContext;
				}
			}
			if (context == null && finalTry)
			{
				context = MVCSContext.firstContext as MVCSContext;
			}
			if (context == null)
			{
				return;
			}
			registration = new Registration();
			registrations.Add(this, registration);
			registration.mediator = context.mediationBinder.mediate(this);
			if (registration.mediator != null)
			{
				registration.mediator.OnRegister();
			}
		}

		private class Registration
		{
			public Mediator mediator;
		}
	}

	/// <summary>
	/// A view with its own event dispatcher (not its context's), which its mediator listens to.
	/// </summary>
	public class EventView : View
	{
		// Kept outside the object, so a clone made by Instantiate gets a dispatcher of its own.
		private static readonly ConditionalWeakTable<EventView, IEventDispatcher> dispatchers = new ConditionalWeakTable<EventView, IEventDispatcher>();

		public EventView()
		{
		}

		/// <summary>The view's own dispatcher, made on first use (at the latest in Awake); the view may replace it.</summary>
		public IEventDispatcher dispatcher
		{
			get
			{
				IEventDispatcher own;
				if (!dispatchers.TryGetValue(this, out own) || own == null)
				{
					own = new EventDispatcher();
					dispatchers.AddOrUpdate(this, own);
				}
				return own;
			}
			set
			{
				dispatchers.AddOrUpdate(this, value);
			}
		}

		protected override void Awake()
		{
			// Made here, before the mediator that registration may create asks for it.
			IEventDispatcher own = dispatcher;
			base.Awake();
		}
	}
}
