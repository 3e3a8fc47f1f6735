// Stand-in for the StrangeIoC framework: command binder and command bindings.
using System;
using System.Collections.Generic;
using strange.framework.api;
using strange.framework.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;

namespace strange.extensions.command.impl
{
	/// <summary>
	/// Commands bound to an event key, with the Once and InSequence flags.
	/// </summary>
	public class CommandBinding
	{
		internal readonly object key;
		// The command types in binding order (MANY; the same type may be bound twice).
		internal readonly SemiBinding commands = new SemiBinding();
		internal bool isOnce;
		internal bool isSequence;

		internal CommandBinding(object key)
		{
			this.key = key;
			commands.constraint = BindingConstraintType.MANY;
			commands.uniqueValues = false;
		}

		/// <summary>Adds a command to run for the key, after those already bound.</summary>
		public CommandBinding To<T>() where T : EventCommand
		{
			commands.Add(typeof(T));
			return this;
		}

		/// <summary>The binding is removed when it fires the first time.</summary>
		public CommandBinding Once()
		{
			isOnce = true;
			return this;
		}

		/// <summary>Each command starts only once the previous one has finished (see EventCommand.Retain).</summary>
		public CommandBinding InSequence()
		{
			isSequence = true;
			return this;
		}
	}

	/// <summary>
	/// A context's command bindings; the context dispatcher hands every event it sends to ReactTo.
	/// </summary>
	public class CommandBinder
	{
		private readonly InjectionBinder injectionBinder;
		private readonly Dictionary<object, CommandBinding> bindings = new Dictionary<object, CommandBinding>();

		internal CommandBinder(InjectionBinder injectionBinder)
		{
			this.injectionBinder = injectionBinder;
		}

		/// <summary>The binding for the key; binding a key again adds to its existing binding.</summary>
		public CommandBinding Bind(object key)
		{
			CommandBinding binding;
			if (!bindings.TryGetValue(key, out binding))
			{
				binding = new CommandBinding(key);
				bindings[key] = binding;
			}
			return binding;
		}

		/// <summary>
		/// Runs the commands bound to the event's type. Without InSequence they all run now, one after
		/// the other, whether or not one of them is retained.
		/// </summary>
		internal void ReactTo(IEvent evt)
		{
			CommandBinding binding;
			if (!bindings.TryGetValue(evt.type, out binding))
			{
				return;
			}
			if (binding.isOnce)
			{
				// Removed before running, so a nested dispatch of the same key finds nothing.
				bindings.Remove(evt.type);
			}
			object[] types = binding.commands.value as object[];
			if (types == null)
			{
				return;
			}
			if (binding.isSequence)
			{
				new Sequence(this, types, evt).Next();
				return;
			}
			for (int i = 0; i < types.Length; i++)
			{
				execute((Type)types[i], evt, null);
			}
		}

		private void execute(Type type, IEvent evt, Action whenFinished)
		{
			UnityEngine.Debug.Log("[strange] " + evt.type + " -> " + type.Name);
			EventCommand command = (EventCommand)InjectionBinder.create(type);
			injectionBinder.InjectInto(command);
			command.run(evt, whenFinished);
		}

		/// <summary>Walks through the commands of an InSequence binding as each one finishes.</summary>
		private class Sequence
		{
			private readonly CommandBinder binder;
			private readonly object[] types;
			private readonly IEvent evt;
			private int index;

			public Sequence(CommandBinder binder, object[] types, IEvent evt)
			{
				this.binder = binder;
				this.types = types;
				this.evt = evt;
			}

			public void Next()
			{
				if (index >= types.Length)
				{
					return;
				}
				Type type = (Type)types[index];
				index++;
				binder.execute(type, evt, Next);
			}
		}
	}
}
