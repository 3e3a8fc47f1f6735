using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.eltetro;
using Assets.scripts.game.view.menu;
using KeyValueStorage;

namespace Example
{
	/// <summary>
	/// The puzzle tray and the purchase of the puzzle pack: the menu scene's GameMenuView
	/// (it builds the tray button, the puzzle icons and the home button at the menu camera's anchors),
	/// the prefabs the purchase loads by name ("AndroidOnly/IAPCanvas" with the purchase view,
	/// "ui/ParentsRiddle"), and the main scene's PurchasesSettings asset with the stores it refers to.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>The id of the puzzle pack: the character store's item and the purchase view's product.</summary>
		private const string PuzzlePack = "puzzlepack";

		static partial void PlacePuzzleTray(GameObject root)
		{
			AddChild(root, "menu.view").AddComponent<GameMenuView>();
			EngineHost.CreatePrefab("ui/ParentsRiddle").AddComponent<ParentsRiddle>();
			RegisterPurchaseView();
		}

		/// <summary>
		/// The purchase view prefab: on an overlay canvas, a hidden panel (canvas group) with the buy button
		/// and the price label, the close button at its top right and the loading dots; the buttons call the
		/// view as the inspector wires them.
		/// </summary>
		private static void RegisterPurchaseView()
		{
			GameObject canvas = EngineHost.CreatePrefab("AndroidOnly/IAPCanvas");
			canvas.AddComponent<RectTransform>();
			canvas.AddComponent<Canvas>();
			GameObject panel = AddChild(canvas, "iap.view");
			CanvasGroup group = Group(panel);
			IAPViewBehaviour view = panel.AddComponent<IAPViewBehaviour>();
			GameObject interactions = AddChild(panel, "interactions");
			SetField(view, "interactionsCanvasGroup", interactions.AddComponent<CanvasGroup>());
			EngineHost.AddPersistentCall(UIButton(interactions, "buy.button", new Vector2(0f, -100f), new Vector2(300f, 100f)).onClick, view, "BeginPurchase");
			SetField(view, "priceText", AddChild(interactions, "price").AddComponent<Text>());
			Button close = UIButton(panel, "close.button", new Vector2(420f, 300f), new Vector2(80f, 80f));
			close.interactable = false;
			EngineHost.AddPersistentCall(close.onClick, view, "FadeOut");
			GameObject loading = AddChild(panel, "loading");
			LoadingIndicator dots = loading.AddComponent<LoadingIndicator>();
			dots.enabled = false;
			SetField(dots, "canvasGroup", Group(loading));
			for (int i = 1; i <= 3; i++)
			{
				SetField(dots, "dot" + i, AddChild(loading, "dot" + i).AddComponent<Image>());
			}
			SetField(view, "canvasGroup", group);
			SetField(view, "closeButton", close);
			SetField(view, "loadingIndicator", dots);
			SetField(view, "productID", PuzzlePack);
		}

		/// <summary>A hidden canvas group (faded out, taking no taps).</summary>
		private static CanvasGroup Group(GameObject go)
		{
			CanvasGroup group = go.AddComponent<CanvasGroup>();
			group.alpha = 0f;
			group.interactable = false;
			group.blocksRaycasts = false;
			return group;
		}

		/// <summary>A button's rect: its size around its place on the canvas (pixels from the canvas' centre).</summary>
		private static Button UIButton(GameObject parent, string name, Vector2 place, Vector2 size)
		{
			GameObject button = AddChild(parent, name);
			button.AddComponent<RectTransform>().sizeDelta = size;
			button.transform.localPosition = place;
			button.AddComponent<Image>();
			return button.AddComponent<Button>();
		}

		/// <summary>
		/// The PurchasesSettings plugin asset of the main scene's AppSettings: the settings store with
		/// the store-id wildcard, the character store with the puzzle pack sold once, and the delegate
		/// that keeps what is owned in the persistent store "Game".
		/// </summary>
		public static PurchasesSettings PurchasesPlugin()
		{
			PurchasesSettings purchases = Plugin<PurchasesSettings>();
			KeyValueStore settings = AssetStore("Settings", "Purchases Settings");
			settings["Purchases Settings"].SetField("iTunes purchase wildcard", "com.example.ocean.");
			KeyValueStore characters = AssetStore("Characters", PuzzlePack);
			characters[PuzzlePack].SetField("purchase-type", PurchaseType.NonConsumable);
			KeyValueStorePurchaseDelegate owned = ScriptableObject.CreateInstance<KeyValueStorePurchaseDelegate>();
			owned.name = "KeyValueStorePurchaseDelegate";
			SetField(purchases, "settingsStore", settings);
			SetField(purchases, "characterStore", characters);
			SetField(purchases, "purchasesDelegate", owned);
			return purchases;
		}

		/// <summary>A KeyValueStore asset holding the named items.</summary>
		private static KeyValueStore AssetStore(string name, params string[] itemNames)
		{
			KeyValueStore store = ScriptableObject.CreateInstance<KeyValueStore>();
			store.name = name;
			List<Item> items = new List<Item>();
			foreach (string itemName in itemNames)
			{
				Item item = new Item();
				item.name = itemName;
				items.Add(item);
			}
			SetField(store, "items", items);
			return store;
		}
	}
}
