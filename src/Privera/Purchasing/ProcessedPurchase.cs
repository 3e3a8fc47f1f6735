namespace Privera.Purchasing
{
	/// <summary>
	/// A queued or running purchase: the product asked for and the mediator that reports its
	/// success or failure to the waiting AsyncPurchase.
	/// </summary>
	public struct ProcessedPurchase
	{
		public Product product;
		public MutablePurchaseMediator mediator;
	}
}
