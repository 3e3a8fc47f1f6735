using UnityEngine.Purchasing;

namespace Privera.Purchasing
{
	/// <summary>
	/// A product the app sells: its own ID (the store item name), how it is sold and the
	/// identifiers it has in each billing store. A value type, so copies share nothing.
	/// </summary>
	public struct Product
	{
		public string ID;
		public ProductType productType;
		public IDs productIDs;
	}
}
