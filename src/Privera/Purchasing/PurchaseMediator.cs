/*
 * Is chained to a MutablePurchaseMediator when constructed, re-raising its events through a
 * separate handler list of its own. PurchasesSettings keeps the mutable side inside the queued
 * purchase task and gives this side to AsyncPurchase.
 */
using System;

// Passes on the events of a MutablePurchaseMediator without allowing to raise them.
namespace Privera.Purchasing
{
	public class PurchaseMediator
	{
		private MutablePurchaseMediator mediator;
		private event Action purchaseSuccessfullHandlers = delegate{};
		public event Action purchaseSuccessfull {
			add {
				purchaseSuccessfullHandlers += value;
			}
			remove {
				purchaseSuccessfullHandlers -= value;
			}
		}

		private event Action purchaseFailedHandlers = delegate{};
		public event Action purchaseFailed {
			add {
				purchaseFailedHandlers += value;
			}
			remove {
				purchaseFailedHandlers -= value;
			}
		}

		public PurchaseMediator(MutablePurchaseMediator mediator)
		{
			this.mediator = mediator;

			// Handlers added here later still run on each raise, because the relay methods read
			// this object's current lists at the time they are called.
			this.mediator.purchaseSuccessfull += PurchaseSuccessfull;
			this.mediator.purchaseFailed += PurchaseFailed;
		}

		private void PurchaseSuccessfull()
		{
			purchaseSuccessfullHandlers();
		}

		private void PurchaseFailed()
		{
			purchaseFailedHandlers();
		}
	}
}
