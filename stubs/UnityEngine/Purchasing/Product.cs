// Engine stand-in, the billing stand-in (UnityEngine.Purchasing): products and their collection. It is no store: purchases answer unpaid,
// and no price is made up (localizedPriceString stays empty unless a test sets BillingStandIn.LocalizedPriceString).

namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		private readonly string idValue;
		private readonly string storeSpecificIdValue;

		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			idValue = id;
			storeSpecificIdValue = storeSpecificId;
		}

		public ProductDefinition(string id, ProductType type)
			: this(id, id, type)
		{
		}

		public string id
		{
			get { return idValue; }
		}

		public string storeSpecificId
		{
			get { return storeSpecificIdValue; }
		}

		public override bool Equals(object obj)
		{
			ProductDefinition other = obj as ProductDefinition;
			return other != null && other.idValue == idValue;
		}

		public override int GetHashCode()
		{
			return idValue != null ? idValue.GetHashCode() : 0;
		}
	}

	/// <summary>What the store says about a product. The stand-in knows no prices: the price text is empty unless a test sets one.</summary>
	public class ProductMetadata
	{
		private readonly string priceString;

		public ProductMetadata(string priceString)
		{
			this.priceString = priceString;
		}

		public string localizedPriceString
		{
			get { return priceString; }
		}
	}

	/// <summary>A product of the store. It is available to purchase, but a purchase answers unpaid (see BillingStandIn).</summary>
	public class Product
	{
		private readonly ProductDefinition definitionValue;
		private readonly ProductMetadata metadataValue;
		private bool availableValue = true;

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			definitionValue = definition;
			metadataValue = metadata;
		}

		public ProductDefinition definition
		{
			get { return definitionValue; }
		}

		public ProductMetadata metadata
		{
			get { return metadataValue; }
		}

		public bool availableToPurchase
		{
			get { return availableValue; }
			internal set { availableValue = value; }
		}
	}

	public class ProductCollection
	{
		private readonly Product[] allProducts;

		internal ProductCollection(Product[] products)
		{
			allProducts = products;
		}

		/// <summary>The product with this id, or null.</summary>
		public Product WithID(string id)
		{
			foreach (Product p in allProducts)
			{
				if (p.definition.id == id)
				{
					return p;
				}
			}
			return null;
		}
	}

	public class PurchaseEventArgs
	{
		private readonly Product product;

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			product = purchasedProduct;
		}

		public Product purchasedProduct
		{
			get { return product; }
		}
	}
}
