// Stand-in for the StrangeIoC framework: mediators and the mediation binder.
using System;
using System.Collections.Generic;
using strange.framework.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;

namespace strange.extensions.mediation.impl
{
	/// <summary>
	/// The component that connects a view to its context. Added to the view's GameObject when the view
	/// registers, injected (its own [Inject] view property gets the view), then OnRegister is called;
	/// OnRemove is called when the view is destroyed.
	/// </summary>
	public class Mediator : UnityEngine.MonoBehaviour
	{
		public Mediator()
		{
		}

		public virtual void OnRegister()
		{
		}

		public virtual void OnRemove()
		{
		}
	}

	/// <summary>A mediator that talks to its context through the context dispatcher.</summary>
	public class EventMediator : Mediator
	{
		public EventMediator()
		{
		}

		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher dispatcher { get; set; }
	}

	/// <summary>Binds a view type to its mediator type.</summary>
	public class MediationBinding
	{
		// The mediator type; ONE constraint, so binding again replaces it.
		internal readonly SemiBinding mediator = new SemiBinding();

		internal MediationBinding()
		{
		}

		public MediationBinding To<T>() where T : Mediator
		{
			mediator.Add(typeof(T));
			return this;
		}
	}

	/// <summary>A context's view-to-mediator bindings (by the view's exact type).</summary>
	public class MediationBinder
	{
		private readonly InjectionBinder injectionBinder;
		private readonly Dictionary<Type, MediationBinding> bindings = new Dictionary<Type, MediationBinding>();

		internal MediationBinder(InjectionBinder injectionBinder)
		{
			this.injectionBinder = injectionBinder;
		}

		public MediationBinding Bind<T>()
		{
			MediationBinding binding;
			if (!bindings.TryGetValue(typeof(T), out binding))
			{
				binding = new MediationBinding();
				bindings[typeof(T)] = binding;
			}
			return binding;
		}

		/// <summary>
		/// Injects the view, then adds and injects its mediator when its type is bound; the caller
		/// calls OnRegister.
		/// </summary>
		internal Mediator mediate(View view)
		{
			injectionBinder.InjectInto(view);
			MediationBinding binding;
			if (!bindings.TryGetValue(view.GetType(), out binding))
			{
				return null;
			}
			Type mediatorType = binding.mediator.value as Type;
			if (mediatorType == null)
			{
				return null;
			}
			Mediator mediator = (Mediator)view.gameObject.AddComponent(mediatorType);
			injectionBinder.InjectInto(mediator, view);
			return mediator;
		}
	}
}
