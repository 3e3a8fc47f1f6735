/*
 * Tests the facts bubbles of the ocean. Each test starts a fresh game through Boot and goes to the
 * ocean with the ShowFacts preference set. It then drives touches and frames through Finger and
 * EngineHost, and asserts on the bubble, its fact, the sounds played on the main context and the
 * analytics log. The constructor clears the facts service's cached list by reflection, because
 * that singleton outlives a test while a restarted game would read the facts afresh. ToOcean hooks
 * a listener that records each played sound id into a list the test methods share.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using com.eltetro;
using Assets.scripts.game.service;
using strange.extensions.dispatcher.eventdispatcher.api;
using Xunit;

namespace Game.Tests
{
	/// <summary>The facts bubbles in the ocean.</summary>
	public class FactsBubbleTests
	{
		/// <summary>
		/// Sound ids seen on SoundEvent.PLAY since ToOcean hooked its listener; xUnit makes a new
		/// instance for each test, so each test starts with an empty list.
		/// </summary>
		private readonly List<string> played = new List<string>();

		public FactsBubbleTests()
		{
			// A new process reads the facts afresh (none used yet).
			typeof(XMLFactsService).GetField("_facts", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(XMLFactsService.Instance, null);
		}

		/// <summary>Starts the game, taps Play on the title and lets the ocean show.</summary>
		private void ToOcean(string showFacts)
		{
			Boot.Start();
			EngineHost.RunFor(4f);
			// Set after the title has loaded and before Play is tapped, so the value is in place
			// when the ocean first shows.
			PlayerPrefs.SetString("ShowFacts", showFacts);
			TitleScreenTests.Press("play.button");
			EngineHost.RunFor(2f);
			// Drops the events logged during start-up and on the title, so the asserts see only
			// what happened in the ocean.
			Prime31.FlurryAnalytics.loggedEvents.Clear();
			GameScene.MAIN.contextDispatcher.AddListener(SoundEvent.PLAY, (IEvent evt) => played.Add(((SoundEventData)evt.data).SoundID));
		}

		private static void Tap(FactsBubble bubble)
		{
			Finger.Tap(GameObject.Find("aquarium.camera").GetComponent<Camera>(), bubble.gameObject);
		}

		[Fact]
		public void ABubbleWithAFactOfTheCamerasZoneRisesAndTapsOpenAndPopIt()
		{
			ToOcean("True");
			FingerCam view = GameObject.Find("aquarium.camera").GetComponent<FingerCam>();
			// The view is dragged down from the beach to the reef.
			Finger.Drag(new Vector2(500f, 200f), new Vector2(500f, 600f));
			EngineHost.RunFor(30f);
			Assert.Equal(FactsZone.Reef, view.CurrentZone);
			FactsBubble bubble = Object.FindObjectOfType<FactsBubble>();
			Assert.NotNull(bubble);
			Assert.Equal(view.CurrentZone, bubble.Fact.Zone);
			Assert.True(FactsZones.Instance.ZoneToBounds[view.CurrentZone].IsPointInRectangle(bubble.transform.position));
			Assert.True(bubble.transform.position.y <= 1400f);

			// The first tap opens the bubble: its fact is marked used, the image named fact_ plus
			// the image id shows, and a sound of the same name plays. The second tap pops it, and
			// Unity's overloaded == then reports the destroyed object as null.
			Tap(bubble);
			EngineHost.RunFor(2f);
			Assert.True(bubble.Fact.Used);
			Assert.Equal("fact_" + bubble.Fact.ImageID, bubble.FactsImage.CurrentSprite.name);
			Assert.Contains("fact_" + bubble.Fact.ImageID, played);
			Assert.Contains(Prime31.FlurryAnalytics.loggedEvents, e => e.name == "Fact Bubble Opened");

			Tap(bubble);
			EngineHost.RunFor(3f);
			Assert.True(bubble == null);
		}

		[Fact]
		public void TheNextBubbleWaitsForTheLastToGoAndForTheSpawnTimeAndNoneRisesWithFactsOff()
		{
			ToOcean("False");
			// With facts off, 31 seconds pass with no bubble, which is longer than the first
			// bubble took to rise in the test above.
			EngineHost.RunFor(31f);
			Assert.Null(Object.FindObjectOfType<FactsBubble>());

			PlayerPrefs.SetString("ShowFacts", "True");
			// Two frames after facts are turned on a bubble is already there, so the wait for it
			// ran out while facts were off.
			EngineHost.Step(2);
			FactsBubble first = Object.FindObjectOfType<FactsBubble>();
			Assert.NotNull(first);
			Tap(first);
			EngineHost.Step(2);
			Tap(first);
			EngineHost.RunFor(3f);
			Assert.True(first == null);
			Assert.Null(Object.FindObjectOfType<FactsBubble>());

			// The next one rises a minute after the first.
			EngineHost.RunFor(54f);
			// Trace: the pop ends about 3 seconds after the first bubble rose, so 54 seconds more
			// is near 57 seconds and still too early; 4 seconds later, near 61, the next bubble is
			// there.
			Assert.Null(Object.FindObjectOfType<FactsBubble>());
			EngineHost.RunFor(4f);
			Assert.NotNull(Object.FindObjectOfType<FactsBubble>());
		}

		[Fact]
		public void AFactOfTheZoneIsPickedUnusedFirstAndAllAgainOnceEveryOneWasShown()
		{
			Boot.Start();
			List<string> images = new List<string>();
			for (int i = 0; i < 3; i++)
			{
				// Each pick is marked used before the next one, so three reef picks must give
				// three different image ids.
				Fact fact = XMLFactsService.Instance.GetUnusedFact(FactsZone.Reef);
				Assert.Equal(FactsZone.Reef, fact.Zone);
				Assert.DoesNotContain(fact.ImageID, images);
				images.Add(fact.ImageID);
				fact.Used = true;
			}
			// The reef holds the facts with image ids 3, 4 and 5; sorting makes the check
			// independent of the order of the picks.
			Assert.Equal(new[] { "3", "4", "5" }, Sorted(images));

			// With all three reef facts used, the next pick starts over: it returns one of them,
			// not marked used. The zone None has no facts, so that pick gives null.
			Fact again = XMLFactsService.Instance.GetUnusedFact(FactsZone.Reef);
			Assert.Contains(again.ImageID, images);
			Assert.False(again.Used);
			Assert.Null(XMLFactsService.Instance.GetUnusedFact(FactsZone.None));
		}

		/// <summary>
		/// Sorts a copy, so the caller's list keeps its pick order.
		/// </summary>
		private static string[] Sorted(List<string> list)
		{
			List<string> copy = new List<string>(list);
			copy.Sort();
			return copy.ToArray();
		}
	}
}
