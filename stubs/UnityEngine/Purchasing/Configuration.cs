// Engine stand-in, the billing stand-in (UnityEngine.Purchasing): configuring the products (builder, module, store ids). It is no store: purchases answer unpaid.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>The standard store module; here it stands for the billing stand-in.</summary>
	public class StandardPurchasingModule : IPurchasingModule
	{
		private static StandardPurchasingModule instance;

		private StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			if (instance == null)
			{
				instance = new StandardPurchasingModule();
			}
			return instance;
		}
	}

	/// <summary>The products to offer, collected before UnityPurchasing.Initialize.</summary>
	public class ConfigurationBuilder
	{
		private readonly List<ProductDefinition> productList = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			return AddProduct(id, type, null);
		}

		/// <summary>Adds a product; its store-specific id is the one given for the current platform's store, else the id.</summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			productList.RemoveAll(p => p.id == id);
			string storeSpecificId = id;
			string store = CurrentStore();
			if (storeIDs != null && store != null)
			{
				string specific = storeIDs.IdFor(store);
				if (specific != null)
				{
					storeSpecificId = specific;
				}
			}
			productList.Add(new ProductDefinition(id, storeSpecificId, type));
			return this;
		}

		internal List<ProductDefinition> ProductList
		{
			get { return productList; }
		}

		// The store of the platform the engine reports (null: a platform without a store).
		internal static string CurrentStore()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return AppleAppStore.Name;
				case RuntimePlatform.OSXPlayer:
					return MacAppStore.Name;
				case RuntimePlatform.Android:
					return GooglePlay.Name;
				default:
					return null;
			}
		}
	}

	/// <summary>Store-specific product ids: which id the product has in which store.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		// store name -> id in that store
		private readonly Dictionary<string, string> ids = new Dictionary<string, string>();

		public IDs()
		{
		}

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
			{
				ids[store] = id;
			}
		}

		internal string IdFor(string store)
		{
			string id;
			return ids.TryGetValue(store, out id) ? id : null;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return ids.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public class MacAppStore
	{
		public const string Name = "MacAppStore";
	}
}
