/*
 * Asset base class that is notified when a product's ownership changes, plus a conversion from
 * PurchaseType to the purchasing library's ProductType.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

public abstract class PurchasesDelegate : ScriptableObject {
	public enum Ownership {
		Owned,
		NotOwned
	}

	public abstract void OwnershipChangedForProduct (Product product, Ownership ownership);
}

public static class PurchaseTypeConvertion {
	public static ProductType ToProductType(this PurchaseType @this) {
		switch (@this) {
		case PurchaseType.Consumable:
			return ProductType.Consumable;
		case PurchaseType.NonConsumable:
			return ProductType.NonConsumable;
		case PurchaseType.Subscription:
			return ProductType.Subscription;
		default:
			// Any PurchaseType other than the three listed throws, with the value named in the
			// message.
			throw new ArgumentException(String.Format("Can't convert PurchaseType \"{0}\" to a ProductType", @this));
		}
	}
}
