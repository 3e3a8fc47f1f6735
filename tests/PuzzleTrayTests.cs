using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using com.eltetro;
using Assets.scripts.game.view.menu;
using KeyValueStorage;
using strange.extensions.dispatcher.eventdispatcher.api;
using Xunit;

namespace Game.Tests
{
	/// <summary>Choosing a puzzle in the ocean's puzzle tray; buying the puzzle pack behind the parents' riddle.</summary>
	public class PuzzleTrayTests : IDisposable
	{
		private object shown;
		private readonly EventCallback onShow;

		public PuzzleTrayTests()
		{
			onShow = e => shown = e.data;
		}

		public void Dispose()
		{
			GameScene.crossContextDispatcher.RemoveListener(MainEvent.SHOW_PUZZLE, onShow);
			BillingStandIn.PayNextPurchase = false;
			BillingStandIn.LocalizedPriceString = "";
		}

		/// <summary>From the title's Play to the ocean (the menu scene), listening for the chosen puzzle.</summary>
		private void ToMenu()
		{
			EngineHost.RunFor(4f);
			GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.SHOW_GAME_MENU);
			EngineHost.RunFor(1f);
			Assert.Equal("menu", Application.loadedLevelName);
			GameScene.crossContextDispatcher.AddListener(MainEvent.SHOW_PUZZLE, onShow);
		}

		private static GameObject Item(string puzzle)
		{
			return Array.Find(UnityEngine.Object.FindObjectsOfType<GameMenuItem>(), item => item.name == puzzle).gameObject;
		}

		/// <summary>A finger taps the object where the menu camera shows it.</summary>
		private static void Tap(GameObject target)
		{
			Finger.Tap(GameObject.Find("menu.mainCamera").GetComponent<Camera>(), target);
			EngineHost.RunFor(1f);
		}

		private static bool Locked(string puzzle)
		{
			return Item(puzzle).GetComponentInChildren<SpriteRenderer>() != null;
		}

		private static bool OwnsThePack()
		{
			return KeyValueStore.PersistendStoreNamed("Game")["Purchases"].GetField<bool>("puzzlepack", false);
		}

		private static string StorePath()
		{
			return Path.Combine(Application.persistentDataPath, "Persistent Stores", "Game");
		}

		/// <summary>A finger taps the purchase view's button where its canvas shows it (an overlay canvas: its UI lies in screen pixels).</summary>
		private static void TapButton(string name)
		{
			Vector2 point = GameObject.Find(name).transform.position;
			Finger.Drag(point, point, 0);
		}

		/// <summary>The purchase view's buy button, then the riddle answered as a grown-up would (or with a wrong number).</summary>
		private static void BuyBehindTheRiddle(bool rightAnswer)
		{
			TapButton("buy.button");
			TitleScreenTests.AnswerRiddle(Camera.main, rightAnswer);
			EngineHost.RunFor(1.5f);
		}

		[Fact]
		public void AFreePuzzleChosenInTheTrayIsShown()
		{
			Boot.Start();
			ToMenu();

			Tap(Item("reef"));

			Assert.Equal("reef", shown);
			EngineHost.RunFor(1f);
			Assert.Equal("board", Application.loadedLevelName);
		}

		[Fact]
		public void ThePackBoughtBehindTheRiddleUnlocksItsPuzzles()
		{
			BillingStandIn.LocalizedPriceString = "2,99 €";
			Boot.Start();
			ToMenu();
			Assert.True(Locked("herring"));

			Tap(Item("herring"));
			Assert.Null(shown);
			CanvasGroup view = UnityEngine.Object.FindObjectOfType<IAPViewBehaviour>().GetComponent<CanvasGroup>();
			Assert.Equal(1f, view.alpha);
			Assert.Equal("2,99 €", GameObject.Find("price").GetComponent<Text>().text);
			BillingStandIn.PayNextPurchase = true;
			BuyBehindTheRiddle(true);

			Assert.True(OwnsThePack());
			Assert.False(Locked("herring"));
			Assert.Equal(0f, view.alpha);
			// The store is written encrypted, and a new start reads it from disk.
			Assert.True(System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(StorePath())).IndexOf("puzzlepack") < 0);
			Boot.Restart();
			ToMenu();
			Assert.False(Locked("herring"));
			Tap(Item("herring"));
			Assert.Equal("herring", shown);
		}

		[Fact]
		public void ABuyRefusedByTheRiddleOrByTheStoreLeavesThePackLocked()
		{
			Boot.Start();
			ToMenu();
			Tap(Item("boat"));

			BillingStandIn.PayNextPurchase = true;
			BuyBehindTheRiddle(false);
			Assert.Null(UnityEngine.Object.FindObjectOfType<ParentsRiddle>());
			Assert.True(BillingStandIn.PayNextPurchase);
			BillingStandIn.PayNextPurchase = false;

			Tap(Item("boat"));
			BuyBehindTheRiddle(true);

			Assert.False(OwnsThePack());
			Assert.True(Locked("orca"));
			Tap(Item("orca"));
			Assert.Null(shown);
			CanvasGroup view = UnityEngine.Object.FindObjectOfType<IAPViewBehaviour>().GetComponent<CanvasGroup>();
			Assert.Equal(1f, view.alpha);
			TapButton("close.button");
			EngineHost.RunFor(1f);
			Assert.Equal(0f, view.alpha);
		}

		[Fact]
		public void ACorruptStoreIsRenamedReportedAndStartedAfresh()
		{
			Boot.Start();
			Directory.CreateDirectory(Path.GetDirectoryName(StorePath()));
			File.WriteAllText(StorePath(), "not a store");

			Assert.False(OwnsThePack());

			Assert.True(EngineHost.ErrorCount > 0);
			Assert.Equal("not a store", File.ReadAllText(StorePath() + " (Corrupted)"));
			Assert.True(KeyValueStore.PersistendStoreFromPath(StorePath()).IsMutable);
			Assert.NotEqual("not a store", File.ReadAllText(StorePath()));
		}

		[Fact]
		public void TheTrayClosesByItselfAfterItsTimeout()
		{
			Boot.Start();
			ToMenu();
			Transform slider = Item("reef").transform.parent;
			GameObject button = GameObject.Find("menu.view/tray.button");
			float collapsed = button.transform.position.x + 200f;
			// Open on the first visit, until the tray button closes it.
			Assert.True(slider.position.x < collapsed - 500f);

			Tap(button);
			Assert.Equal(collapsed, slider.position.x, 1);
			Tap(button);
			Assert.True(slider.position.x < collapsed - 500f);

			EngineHost.RunFor(6f);
			Assert.Equal(collapsed, slider.position.x, 1);
		}
	}
}
