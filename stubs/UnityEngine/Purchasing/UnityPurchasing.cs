// Engine stand-in, the billing stand-in (UnityEngine.Purchasing): initialising the store and purchasing. It is no store: a purchase ANSWERS
// UNPAID (OnPurchaseFailed with PurchasingUnavailable) unless a test's own call has set BillingStandIn.PayNextPurchase.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// The test hook of the billing stand-in. Nothing but a test sets it: when true, the next
	/// InitiatePurchase is paid (the listener's ProcessPurchase is called) and the flag goes back
	/// to false. Otherwise every purchase fails with PurchasingUnavailable.
	/// </summary>
	public static class BillingStandIn
	{
		/// <summary>False by default; reset to false after one purchase uses it.</summary>
		public static bool PayNextPurchase;

		/// <summary>The price text the store gives its products when it initializes; empty (no price is made up) unless a test sets one.</summary>
		public static string LocalizedPriceString = "";
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Builds the products from the builder and, at once (synchronously, before this returns),
		/// calls listener.OnInitialized; with no products it calls OnInitializeFailed(NoProductsAvailable).
		/// Product metadata is empty but for the price text a test may set (BillingStandIn.LocalizedPriceString).
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (listener == null || builder == null)
			{
				throw new ArgumentNullException(listener == null ? "listener" : "builder");
			}
			List<ProductDefinition> definitions = builder.ProductList;
			if (definitions.Count == 0)
			{
				Debug.Log("Billing stand-in: no products configured; initialization fails.");
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			Product[] products = new Product[definitions.Count];
			for (int i = 0; i < products.Length; i++)
			{
				products[i] = new Product(definitions[i], new ProductMetadata(BillingStandIn.LocalizedPriceString));
			}
			StandInStoreController controller = new StandInStoreController(listener, new ProductCollection(products));
			Debug.Log("Billing stand-in: initialized with " + products.Length + " product(s); purchases answer unpaid.");
			listener.OnInitialized(controller, new StandInExtensionProvider());
		}
	}

	// The controller handed to OnInitialized: purchases fail unpaid unless the test hook pays one.
	internal sealed class StandInStoreController : IStoreController
	{
		private readonly IStoreListener listener;
		private readonly ProductCollection productCollection;
		private readonly List<Product> pending = new List<Product>();

		internal StandInStoreController(IStoreListener listener, ProductCollection products)
		{
			this.listener = listener;
			productCollection = products;
		}

		public ProductCollection products
		{
			get { return productCollection; }
		}

		public void InitiatePurchase(Product product)
		{
			InitiatePurchase(product, "");
		}

		/// <summary>Answers at once: OnPurchaseFailed(PurchasingUnavailable), or ProcessPurchase when the test hook pays.</summary>
		public void InitiatePurchase(Product product, string payload)
		{
			if (product == null)
			{
				Debug.LogWarning("Billing stand-in: InitiatePurchase called without a product.");
				return;
			}
			if (productCollection.WithID(product.definition.id) == null || !product.availableToPurchase)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (pending.Contains(product))
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
				return;
			}
			if (!BillingStandIn.PayNextPurchase)
			{
				Debug.Log("Billing stand-in: purchase of '" + product.definition.id + "' answers unpaid (no store here).");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
				return;
			}
			BillingStandIn.PayNextPurchase = false;
			Debug.Log("Billing stand-in: purchase of '" + product.definition.id + "' paid by the test hook.");
			PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
			if (result == PurchaseProcessingResult.Pending)
			{
				pending.Add(product);
			}
		}
	}

	// The extensions handed to OnInitialized.
	internal sealed class StandInExtensionProvider : IExtensionProvider
	{
		private readonly StandInAppleExtensions apple = new StandInAppleExtensions();

		public T GetExtension<T>() where T : IStoreExtension
		{
			if (apple is T)
			{
				return (T)(object)apple;
			}
			return default(T);
		}
	}

	// Restoring finds nothing to restore: the callback gets false at once.
	internal sealed class StandInAppleExtensions : IAppleExtensions
	{
		public void RestoreTransactions(Action<bool> callback)
		{
			Debug.Log("Billing stand-in: nothing to restore.");
			if (callback != null)
			{
				callback(false);
			}
		}
	}
}
