// Engine stand-in, the billing stand-in (UnityEngine.Purchasing): the store's interfaces. It is no store: purchases answer unpaid.
using System;

namespace UnityEngine.Purchasing
{
	/// <summary>Told when the store is ready and how each purchase ends.</summary>
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);

		void OnInitializeFailed(InitializationFailureReason error);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	/// <summary>The initialised store: its products and purchasing.</summary>
	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(Product product);

		void InitiatePurchase(Product product, string payload);
	}

	/// <summary>Gives the store-specific extensions.</summary>
	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreExtension
	{
	}

	/// <summary>The Apple store's extra: restoring earlier purchases.</summary>
	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	/// <summary>A store implementation handed to ConfigurationBuilder.</summary>
	public interface IPurchasingModule
	{
	}
}
