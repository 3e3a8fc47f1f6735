/*
 * Owns the success and failure events of one purchase and is the only side that can raise them.
 * Each handler list starts as an empty delegate, so raising with no subscribers does nothing
 * instead of throwing.
 */
using System;

namespace  Privera.Purchasing
{
	public class MutablePurchaseMediator 
	{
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

		/// <summary>
		/// Indicate that some event occured.
		/// </summary>
		public void PurchaseSuccessfull()
		{
			purchaseSuccessfullHandlers();
		}

		public void PurchaseFailed()
		{
			purchaseFailedHandlers();
		}
	}
}
