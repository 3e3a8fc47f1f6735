// Stand-in for the StrangeIoC framework: the MVCS context (binders, context and cross-context dispatchers, start-up).
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;

namespace strange.extensions.context.impl
{
	/// <summary>
	/// A context: its injection, command and mediation binders, its own dispatcher (which runs the
	/// command bindings after the listeners of each event) and the cross-context dispatcher shared
	/// by all contexts. Subclasses fill the binders in mapBindings.
	/// </summary>
	public class MVCSContext : IContext
	{
		// One for the whole program; each of its events then goes to every live context dispatcher.
		private static readonly CrossContextDispatcher crossDispatcher = new CrossContextDispatcher();
		// Contexts whose ContextView has not been destroyed, in creation order.
		private static readonly List<MVCSContext> liveContexts = new List<MVCSContext>();

		private readonly GameObject viewObject;
		private readonly ContextDispatcher contextDispatcher;
		private bool started;
		private bool removed;

		/// <summary>
		/// The first context created; it stays while its ContextView lives. Sub-contexts reach the
		/// main context's bindings through it.
		/// </summary>
		public static IContext firstContext { get; protected set; }

		public MVCSContext() : this(null, false)
		{
		}

		/// <summary>
		/// The view is the ContextView the context belongs to; its context is set here already, so views
		/// registering during START find this context. Start() does the start-up whatever autoStartup
		/// says, and only once.
		/// </summary>
		public MVCSContext(MonoBehaviour view, bool autoStartup)
		{
			injectionBinder = new InjectionBinder();
			commandBinder = new CommandBinder(injectionBinder);
			mediationBinder = new MediationBinder(injectionBinder);
			contextDispatcher = new ContextDispatcher(commandBinder);
			viewObject = view == null ? null : view.gameObject;

			injectionBinder.Bind(typeof(GameObject), ContextKeys.CONTEXT_VIEW).ToValue(viewObject);
			injectionBinder.Bind(typeof(IContext), ContextKeys.CONTEXT).ToValue(this);
			injectionBinder.Bind(typeof(IEventDispatcher), ContextKeys.CONTEXT_DISPATCHER).ToValue(contextDispatcher);
			injectionBinder.Bind(typeof(IEventDispatcher), ContextKeys.CROSS_CONTEXT_DISPATCHER).ToValue(crossDispatcher);
			injectionBinder.Bind(typeof(IEventDispatcher), null).ToValue(contextDispatcher);

			ContextView contextView = view as ContextView;
			if (contextView != null)
			{
				contextView.context = this;
			}
			MVCSContext first = firstContext as MVCSContext;
			if (firstContext == null || (first != null && first.gone))
			{
				firstContext = this;
			}
			liveContexts.Add(this);
		}

		public InjectionBinder injectionBinder { get; private set; }

		public CommandBinder commandBinder { get; private set; }

		public MediationBinder mediationBinder { get; private set; }

		/// <summary>Override to bind injections, mediators and commands; called once, by Start.</summary>
		protected virtual void mapBindings()
		{
		}

		/// <summary>Runs mapBindings, then dispatches ContextEvent.START on this context's dispatcher.</summary>
		public virtual void Start()
		{
			if (started)
			{
				return;
			}
			started = true;
			mapBindings();
			Debug.Log("[strange] " + GetType().Name + " started");
			contextDispatcher.Dispatch(ContextEvent.START);
		}

		public T GetComponent<T>()
		{
			return GetComponent<T>(null);
		}

		public T GetComponent<T>(object name)
		{
			object instance = injectionBinder.GetInstance(typeof(T), name);
			return instance == null ? default(T) : (T)instance;
		}

		/// <summary>Removed, or its root GameObject destroyed without an OnDestroy call reaching us.</summary>
		private bool gone
		{
			get
			{
				if (!removed && (object)viewObject != null && viewObject == null)
				{
					remove();
				}
				return removed;
			}
		}

		/// <summary>Called when the ContextView goes: the context leaves the cross-context fan-out.</summary>
		internal void remove()
		{
			if (removed)
			{
				return;
			}
			removed = true;
			liveContexts.Remove(this);
			if (firstContext == this)
			{
				firstContext = null;
			}
			Debug.Log("[strange] " + GetType().Name + " removed");
		}

		/// <summary>A context's dispatcher: listeners first, then the command bindings of the key.</summary>
		private class ContextDispatcher : EventDispatcher
		{
			private readonly CommandBinder commands;

			public ContextDispatcher(CommandBinder commands)
			{
				this.commands = commands;
			}

			protected override void send(IEvent evt)
			{
				base.send(evt);
				commands.ReactTo(evt);
			}
		}

		/// <summary>
		/// The shared dispatcher: its own listeners first, then each live context dispatcher once
		/// (listeners and commands). Context dispatchers never send back to it.
		/// </summary>
		private class CrossContextDispatcher : EventDispatcher
		{
			protected override void send(IEvent evt)
			{
				base.send(evt);
				MVCSContext[] targets = liveContexts.ToArray();
				for (int i = 0; i < targets.Length; i++)
				{
					if (!targets[i].gone)
					{
						targets[i].contextDispatcher.Dispatch(evt);
					}
				}
			}
		}
	}
}
