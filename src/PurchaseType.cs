/// <summary>
/// How a purchasable item is sold; kept in a store item's "purchase-type" field and turned into
/// the billing ProductType by PurchaseTypeConvertion. Stored as an int, so the values stay in
/// this order.
/// </summary>
public enum PurchaseType
{
	Consumable,
	NonConsumable,
	Subscription
}
