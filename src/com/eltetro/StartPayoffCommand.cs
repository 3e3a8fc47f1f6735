/*
 * Starts the payoff on each active payoff view under the context view, one kind after another:
 * boats, reefs, submarines, sinks, then babies.
 */
using UnityEngine;
using strange.extensions.command.impl;

using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

using com.calbevio.umbilical;

namespace com.eltetro
{
	public class StartPayoffCommand : EventCommand
	{
		
		/// <summary>
		/// Root whose hierarchy Execute searches; it must be injected before Execute runs.
		/// </summary>
		[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }

		public StartPayoffCommand ()
		{}

		/// <summary>
		/// Starts the payoff of each payoff view on the board.
		/// </summary>
		override public void Execute ()
		{
			// GetComponentsInChildren without includeInactive skips inactive objects, so hidden
			// views are not started.
			foreach (PayoffBoatView view in contextView.GetComponentsInChildren<PayoffBoatView>()) view.startPayoff();
			foreach (PayoffReefView view in contextView.GetComponentsInChildren<PayoffReefView>()) view.startPayoff();
			foreach (PayoffSubmarineView view in contextView.GetComponentsInChildren<PayoffSubmarineView>()) view.startPayoff();
			foreach (PayoffSinkView view in contextView.GetComponentsInChildren<PayoffSinkView>()) view.startPayoff();
			foreach (PayoffBabyView view in contextView.GetComponentsInChildren<PayoffBabyView>()) view.startPayoff();
		}
	}
}
