// Stand-in for the StrangeIoC framework: the event command base class.
using System;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.command.impl
{
	/// <summary>
	/// A command run for an event bound in a context's commandBinder. A fresh instance is made for
	/// each run, injected, given the event, then executed. It is finished when Execute returns,
	/// unless it called Retain; then it is finished by Release.
	/// </summary>
	public class EventCommand
	{
		private bool executing;
		private bool finished;
		private Action onFinished;

		public EventCommand()
		{
		}

		/// <summary>The context dispatcher of the context that runs the command.</summary>
		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher dispatcher { get; set; }

		/// <summary>The event that triggered the command.</summary>
		public IEvent evt { get; set; }

		/// <summary>True between Retain and Release.</summary>
		public bool retained { get; private set; }

		public virtual void Execute()
		{
		}

		/// <summary>Keeps the command (and the sequence it is part of) waiting until Release.</summary>
		public void Retain()
		{
			retained = true;
		}

		/// <summary>Finishes a retained command; inside Execute it only marks it to finish on return.</summary>
		public void Release()
		{
			retained = false;
			if (!executing)
			{
				finish();
			}
		}

		internal void run(IEvent trigger, Action whenFinished)
		{
			evt = trigger;
			onFinished = whenFinished;
			executing = true;
			try
			{
				Execute();
			}
			finally
			{
				executing = false;
			}
			if (!retained)
			{
				finish();
			}
		}

		private void finish()
		{
			if (finished)
			{
				return;
			}
			finished = true;
			Action next = onFinished;
			onFinished = null;
			if (next != null)
			{
				next();
			}
		}
	}
}
