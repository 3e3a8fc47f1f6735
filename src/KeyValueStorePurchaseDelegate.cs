/*
 * Records each product's ownership as a bool in a named persistent KeyValueStore and writes the
 * store to disk on every change.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using KeyValueStorage;

[CreateAssetMenu(menuName = "KeyValueStore Purchase Delegate")]
public class KeyValueStorePurchaseDelegate : PurchasesDelegate {
	[SerializeField]
	string persistentStoreName = "Game";
	[SerializeField]
	string itemName = "Purchases";

	public override void OwnershipChangedForProduct(Product product, Ownership ownership) {
		var keyValueStore = KeyValueStore.PersistendStoreNamed (persistentStoreName);
		// The key is the product id, and the value is true only for Owned.
		keyValueStore [itemName].SetField (product.definition.id, ownership == Ownership.Owned);
		keyValueStore.WriteToDisk ();
	}
}
