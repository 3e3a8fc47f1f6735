using UnityEngine;
using strange.extensions.command.impl;

using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

using com.calbevio.umbilical;

namespace com.eltetro
{
	public class StartPayoffCommand : EventCommand
	{
		
		[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }

		public StartPayoffCommand ()
		{}

		/// <summary>
		/// Does nothing; handling this event has no effect.
		/// </summary>
		override public void Execute ()
		{
		}
	}
}
