/*
 * Lets a coroutine yield on one purchase: it listens to a mediator's success and failure events
 * and keeps the coroutine waiting while the state is Pending. Afterwards it reports the product on
 * success, or null on failure.
 */
using UnityEngine;
using System;
using Purchasing = UnityEngine.Purchasing;

namespace Privera.Purchasing
{
	/// <summary>
	/// Address an asynchronous purchase in a coroutine.
	/// </summary>
	public class AsyncPurchase : CustomYieldInstruction
	{
		private Product product;
		private State state = State.Pending;

		private PurchaseMediator purchaseMediator;

		public AsyncPurchase (Product product, PurchaseMediator purchaseMediator)
		{
			this.product = product;
			this.purchaseMediator = purchaseMediator;

			// These handlers are never removed, so whichever event fires last sets the state; a
			// success after a failure still ends as Bought.
			this.purchaseMediator.purchaseSuccessfull += PurchaseSuccessfull;
			this.purchaseMediator.purchaseFailed += PurchaseFailed;
		}

		/// <summary>
		/// Get whether an AsyncPurchase is done.
		/// </summary>
		/// <returns>It's still processing.</returns>
		public override bool keepWaiting {
			get {
				return state == State.Pending;
			}
		}

		public Product? PurchasedProduct {
			get {
				// Reading before either event has fired throws. A failed purchase yields null
				// here, not an exception.
				if (State.Pending == state)
				{
					throw new Exception("PurchasedProduct property called before operation finished.");
				}

				if (state == State.Bought)
				{
					return product;
				}

				return null;
			}
		}

		private void PurchaseFailed()
		{
			state = State.Failure;
		}

		private void PurchaseSuccessfull()
		{
			state = State.Bought;
		}

		private enum State
		{
			Pending,
			Bought,
			Failure,
		}
	}
}
