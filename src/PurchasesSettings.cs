using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Privera.Purchasing;

using Product = Privera.Purchasing.Product;
using Purchasing = UnityEngine.Purchasing;

[CreateAssetMenu(menuName = "App Settings Plugins/Purchases Settings")]
public class PurchasesSettings : AppSettingsPlugin, IStoreListener
{
	// Holds the purchase wildcard.
	[SerializeField] KeyValueStorage.KeyValueStore settingsStore;
	// Where do we search for the iTunes products ?
	[SerializeField] KeyValueStorage.KeyValueStore characterStore;
	// Notified when the ownership of a product changes.
	[SerializeField] PurchasesDelegate purchasesDelegate;

	/// <summary>
	/// These are static, so the store connection, catalogue and purchase queue are shared by every
	/// instance of this asset.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	private static List<Product> products;

	// (EN) Get the queue of Privera.Purchasing.ProcessedPurchase tasks that we need to handle Purchasing.PurchaseEventArgs
	private static Queue<Privera.Purchasing.ProcessedPurchase> purchaseTasks = new Queue<Privera.Purchasing.ProcessedPurchase>();
	// Is the user currently purchasing? That is, buying something.
	private static Privera.Purchasing.ProcessedPurchase? activePurchaseTask = null;
	// (EN) Whether the store initialization is in progress
	private static bool isInitializing = false;

	private event Action<Purchasing.Product> restoredProductHandlers = delegate{};
	// (EN) Raised for a product that was purchased while no purchase was pending, e.g. a restored one.
	public event Action<Purchasing.Product> RestoredProduct {
		add {
			restoredProductHandlers += value;
		}
		remove {
			restoredProductHandlers -= value;
		}
	}

	private event Action<Purchasing.Product, PurchasesDelegate.Ownership> ownershipChangedHandlers = delegate{};
	public event Action<Purchasing.Product, PurchasesDelegate.Ownership> OwnershipChangedForProduct {
		add {
			ownershipChangedHandlers += value;
		}
		remove {
			ownershipChangedHandlers -= value;
		}
	}

	public override void ApplicationDidFinishLaunching()
	{
		List<Product> products = new List<Product>();
		// Wildcard for all iTunes products available
		string iTunesWildcard = settingsStore["Purchases Settings"].GetField<string>("iTunes purchase wildcard");
		foreach (KeyValueStorage.Item item in characterStore.Items)
		{
			PurchaseType itemPurchaseType = item.GetField<PurchaseType>("purchase-type");
			// The unique ID of the Item prefixed with the iTunes wildcard
			string iTunesProductID = iTunesWildcard + item.name.ToLower();
			Debug.LogFormat("PurchasesSettings: Add item {0}", iTunesProductID);

			Product product = new Product();
			product.ID = item.name;
			product.productType = PurchaseTypeConvertion.ToProductType(itemPurchaseType);
			IDs productIDs = new IDs();
			// The same store ID is registered for both stores.
			productIDs.Add(iTunesProductID, new string[] { "AppleAppStore" });
			productIDs.Add(iTunesProductID, new string[] { "GooglePlay" });
			product.productIDs = productIDs;
			products.Add(product);
		}

		// Set before Initialize, which reads the catalogue.
		PurchasesSettings.products = products;
		Initialize();
	}

	void Initialize()
	{
		// If we haven't set up the Unity Purchasing reference
		if (!IsInitialized && !isInitializing)
		{
			isInitializing = true;

			// Begin to configure our connection to Purchasing
			Purchasing.ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			foreach (Product product in products)
			{
				builder.AddProduct(product.ID, product.productType, product.productIDs);
			}

			// Kick off the remaining asynchronous initialization, divert to
			// OnInitialized or OnInitializeFailed once complete
			UnityPurchasing.Initialize(this, builder);
		}
		else if (isInitializing)
		{
			Debug.LogWarning("PurchasesSettings: Initialize is called multiple times.");
		}
	}

	private bool IsInitialized
	{
		get { return m_StoreController != null && m_StoreExtensionProvider != null; }
	}
		
	public AsyncPurchase Buy(string productID)
    {
        try
        {
            // Find the Product that handles the user trying to purchase from a certain product ID (productID).
            var product = products.Find(p => p.ID == productID);
			var mediator = new MutablePurchaseMediator();
			var purchaseMediator = new PurchaseMediator(mediator);
			var asyncPurchase = new AsyncPurchase(product, purchaseMediator);

			var task = new Privera.Purchasing.ProcessedPurchase {
				product = product,
				mediator = mediator
			};

			// Queued before starting, so purchases run one at a time in call order; before
			// initialization they wait until OnInitialized.
			purchaseTasks.Enqueue(task);

			ProcessPurchase();

			return asyncPurchase;
        }

        catch(Exception e)
        {
            // Thrown if this product was not in the product catalogue.
            throw new KeyNotFoundException(string.Format("Product with ID {0} not found",productID));
        }
    }

	// (EN) Restore all purchases
    public AsyncPurchase Restore()
    {
        // Only iOS and macOS players restore; elsewhere this returns null.
        if(Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("PurchasesSettings: RestorePurchases started ...");

            // First throws if the catalogue is empty. This task is never queued, so the returned
            // object completes only through the callback below; restored products arrive via
            // ProcessPurchase with no active task.
            var product = products.First();
			var mutableMediator = new MutablePurchaseMediator();
			var mediator = new PurchaseMediator(mutableMediator);
			var asyncPurchase = new AsyncPurchase(product, mediator);
			var task = new Privera.Purchasing.ProcessedPurchase {
				product = product,
				mediator = mutableMediator
			};

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.LogFormat("RestorePurchases continuing: {0}. If no further messages, no purchases available to restore.", result);
				if (!result)
                {
                    Debug.Log("PurchasesSettings: RestorePurchases ended");
					mutableMediator.PurchaseSuccessfull();
                }
            });

			return asyncPurchase;
        }
        else
        {
            Debug.LogFormat("RestorePurchases unsupported. Not supported on this platform. Current = {0}", Application.platform);
        }

		return null;
    }

	// (EN) This will return the Unity IAP Purchasing flavour of Product.
	public Purchasing.Product ProductWithID(string ID)
	{
		// Returns null when not initialized or when the lookup throws.
		if(!this.IsInitialized)
		{
			return null;
		}

		Purchasing.Product product = null;
		try
		{
			product = m_StoreController.products.WithID(ID);
		}
		catch(System.Exception ex)
		{
			product = null;
		}

		return product;
	}

	/// <summary>
	/// (RU) Это вызывется во время покупки или после инициализации. Выполняет покупку, если тот не занят, иначе, кладет в очередь.
	/// Выполняет покупку продукта.
	/// 
	/// (EN) Called both during buying and after initialization. This does the buying if we aren't already busy buying, otherwise, queues it.
	/// Buys the product.
	/// </summary>
	private void ProcessPurchase()
	{
		// Check if ready to purchase & no purchases queued
		if (IsInitialized)
		{
			// At most one purchase is in flight. activePurchaseTask is cleared by
			// ProcessPurchase(args) or OnPurchaseFailed, which then call this again for the next
			// task.
			if (purchaseTasks.Count > 0)
			{
				// Not doing a purchase already
				if (null == activePurchaseTask)
				{
					var task = purchaseTasks.Dequeue();
					// Set before starting, so results delivered by the store find the task.
					activePurchaseTask = task;

					bool success;
					// success is false when the store is not initialized, the product is unknown
					// or unavailable, or starting throws.
					BuyProductID(task.product.ID, out success);

					// Initiating a purchase failed
					if (!success)
					{
						if (null != task.mediator)
						{
							task.mediator.PurchaseFailed();
						}
						else
						{
							Debug.LogError("Purchase task did not have an event mediator");
						}
						// Failing to start frees the slot at once; remaining tasks start on the
						// next call.
						activePurchaseTask = null;
					}
				}
			}
		}
	}

	void BuyProductID(string productId, out bool success)
	{
		success = false;
		try {
			if (IsInitialized)
			{
				var product = m_StoreController.products.WithID(productId);

				if (null != product && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					m_StoreController.InitiatePurchase(product);
					success = true;
				}
				else
				{
					Debug.Log("PurchasesSettings: BuyProductID failed. No purchasing product, either is not found or is not available for purchase");
				}
			}
			else 
			{
				Debug.Log("PurchasesSettings: BuyProductID failed. Not initialized.");
			}
		} catch(Exception ex) {
			Debug.LogFormat("PurchasesSettings: BuyProductID failed. Exception during purchase. {0}", ex);
		}
	}

	/// <summary>
	/// Called when Unity IAP is ready to make purchases.
	/// </summary>
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("PurchasesSettings: Initialized successfully");
		// Controller and provider must be set before ProcessPurchase, or IsInitialized stays false
		// and queued purchases are not started.
		isInitializing = false;

		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

		ProcessPurchase();
	}

	/// <summary>
	/// Called when Unity IAP encounters an unrecoverable initialization error.
	///
	/// Note that this will not be called if Internet is unavailable; Unity IAP
	/// will attempt initialization until it becomes available.
	/// </summary>
	public void OnInitializeFailed (InitializationFailureReason error)
	{
		// Queued tasks stay queued; nothing fails them here.
		isInitializing = false;
		Debug.Log("PurchasesSettings: Initialization failed with error: " + error);
	}

	/// <summary>
	/// (EN) Called when there is a successful purchase of the product.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// With an active task, only a matching ID completes it. Without one, the purchase is
		// treated as a restore and also raises RestoredProduct. Ownership events fire for every
		// catalogue match in both cases.
		try{

			if (null != activePurchaseTask)
			{
				var task = activePurchaseTask.Value;
				// Give the success event back to the manager that's waiting for it
				if (string.Equals(args.purchasedProduct.definition.id, task.product.ID, StringComparison.Ordinal))
				{
					if (task.mediator != null)
					{
						task.mediator.PurchaseSuccessfull();
					}
					else
					{
						Debug.LogError("Purchase task did not have an event mediator");
					}
				}
				else
				{
					Debug.LogWarningFormat("PurchasesSettings: Unexpected successfull purchase for {0}, waiting for {1}", args.purchasedProduct.definition.id, task.product.ID);
				}

				// Send the ownership notifications for the matching product
				foreach (Product product in products) {
					// Ordinal comparison, so case must match Product.ID exactly.
					if (string.Equals(args.purchasedProduct.definition.id, product.ID, StringComparison.Ordinal))
					{
						if (null != this.purchasesDelegate)
						{
							purchasesDelegate.OwnershipChangedForProduct(args.purchasedProduct, PurchasesDelegate.Ownership.Owned);
						}
						ownershipChangedHandlers(args.purchasedProduct, PurchasesDelegate.Ownership.Owned);
					}
				}
			}
			else
			{
				foreach (Product product in products) {
					// asynchronous restore, buying without asking for a product
					if (string.Equals(args.purchasedProduct.definition.id, product.ID, StringComparison.Ordinal))
					{
						if (null != purchasesDelegate)
						{
							purchasesDelegate.OwnershipChangedForProduct(args.purchasedProduct, PurchasesDelegate.Ownership.Owned);
						}
						// Send the notification about the restored product
						restoredProductHandlers(args.purchasedProduct);
						ownershipChangedHandlers(args.purchasedProduct, PurchasesDelegate.Ownership.Owned);
					}
				}
			}
		}
		finally
		{
			// Cleared even if a handler throws, though an exception still skips the next dequeue
			// and the return below.
			activePurchaseTask = null;
		}

		// (EN) Goto the next item in the buying queue, if we have any
		ProcessPurchase();

		// Complete tells Unity IAP the purchase is finished, so it is not delivered again.
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Called when a purchase fails.
	/// </summary>
	public void OnPurchaseFailed(Purchasing.Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("PurchasesSettings: Purchase failed. Product: '{0}', Purchase failure reason: {1}", 
			product.definition.storeSpecificId, failureReason));

		// The active task fails even when the failed product differs; the mismatch is only logged.
		if (null != activePurchaseTask)
		{
			var task = activePurchaseTask.Value;
			if(task.mediator != null)
			{
				task.mediator.PurchaseFailed();
			}
			else
			{
				Debug.LogError("Purchase task did not have an event mediator");
			}

			if(task.product.ID != product.definition.id)
			{
				Debug.LogErrorFormat("PurchasesSettings: Purchase failed for unexpected product {0}", product.definition.id);
			}
		}
		else
		{
			Debug.LogError("PurchasesSettings: Unexpecte OnPurchaseFailed message recieved");
		}
		
		// Cleared in every case so the next queued purchase can start.
		activePurchaseTask = null;

		ProcessPurchase();
    }

}
