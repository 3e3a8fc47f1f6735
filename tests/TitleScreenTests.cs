/*
 * Drives a booted game through EngineHost frames and Finger taps to check the title screen: the
 * parents' corner behind an arithmetic riddle, settings and language choices written to
 * PlayerPrefs, and the other-apps view filled from a promotion config. The config and its image
 * are written to a temporary folder that WWW reads through WebRootVariable, so each test that
 * serves one calls ServePromotion before Boot.Start. AnswerRiddle and Press are shared with other
 * test classes. Dispose restores the web root and the device language after every test.
 */
using System;
using System.IO;
using UnityEngine;
using com.eltetro;
using strange.extensions.dispatcher.eventdispatcher.api;
using Xunit;

namespace Game.Tests
{
	/// <summary>The title screen's parents' corner, language choice and other apps.</summary>
	public class TitleScreenTests : IDisposable
	{
		/// <summary>
		/// Runs after each test, so a served folder or a German, Italian or French device language
		/// does not carry into the next one.
		/// </summary>
		public void Dispose()
		{
			Environment.SetEnvironmentVariable(WWW.WebRootVariable, null);
			EngineHost.Language = SystemLanguage.English;
		}

		/// <summary>Runs the start until the title screen ("intro") is up, loading it as LOAD_START_SCREEN does.</summary>
		private static IntroUIController OpenTitle()
		{
			// Five frames let the start reach its first scene; only when that is not the title is
			// LOAD_START_SCREEN dispatched, followed by five more frames.
			EngineHost.Step(5);
			if (Application.loadedLevelName != GameScene.STARTSCREEN.id)
			{
				GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.LOAD_START_SCREEN);
				EngineHost.Step(5);
			}
			return UnityEngine.Object.FindObjectOfType<IntroUIController>();
		}

		private static T Find<T>(string name) where T : Component
		{
			return GameObject.Find(name).GetComponent<T>();
		}

		private static Camera TitleCamera()
		{
			return GameObject.Find("intro.camera").GetComponent<Camera>();
		}

		/// <summary>A finger taps the title screen's object of that name where the title's camera shows it.</summary>
		internal static void Press(string name)
		{
			Finger.Tap(TitleCamera(), GameObject.Find(name));
		}

		/// <summary>Reads the shown riddle and taps its answer as a grown-up would (or a wrong number), where the camera shows it.</summary>
		internal static void AnswerRiddle(Camera camera, bool right)
		{
			// The question reads "a op b": q[0] and q[2] are the operands and q[1] the operator,
			// where anything but "+" means multiply. For "3 + 4" the answer is "7"; for "3 x 4" it
			// is "12". A wrong answer taps the first button that shows neither the answer nor "X".
			// Only one button is tapped, and if none matches, nothing is.
			ParentsRiddle riddle = UnityEngine.Object.FindObjectOfType<ParentsRiddle>();
			string[] q = riddle.transform.Find("question").GetComponent<TextMesh>().text.Split(' ');
			int a = int.Parse(q[0]), b = int.Parse(q[2]);
			string answer = (q[1] == "+" ? a + b : a * b).ToString();
			foreach (tk2dButton button in riddle.GetComponentsInChildren<tk2dButton>())
			{
				string label = button.GetComponent<TextMesh>().text;
				if (right ? label == answer : label != answer && label != "X")
				{
					Finger.Tap(camera, button.gameObject);
					break;
				}
			}
			// Half a second lets the riddle's outcome play out before the caller checks it.
			EngineHost.RunFor(0.5f);
		}

		/// <summary>
		/// The title screen's variant; callers outside the title pass their own camera.
		/// </summary>
		internal static void AnswerRiddle(bool right)
		{
			AnswerRiddle(TitleCamera(), right);
		}

		/// <summary>
		/// Opens the corner through the parents button and a right answer, as a grown-up would.
		/// </summary>
		internal static void OpenParentsCorner()
		{
			Press("parents.button");
			AnswerRiddle(true);
		}

		/// <summary>Serves the promotion config (a category for each list of apps given) and its images from a folder, which it returns.</summary>
		private static string ServePromotion(params string[][] categories)
		{
			// A new GUID folder per call keeps tests from sharing files. The hd folder sits under
			// promo.example, the same host and path the config's image URL names. The image is 4x4
			// pixels.
			string root = Path.Combine(Path.GetTempPath(), "ocean-game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "promo.example", "hd"));
			File.WriteAllText(Path.Combine(root, "promo.example", "hd", "ad.json"), PromotionConfig(categories));
			File.WriteAllBytes(Path.Combine(root, "promo.example", "hd", "image.png"), new Texture2D(4, 4).EncodeToPNG());
			Environment.SetEnvironmentVariable(WWW.WebRootVariable, root);
			return root;
		}

		/// <summary>
		/// Written with single quotes, then swapped to double quotes. Category names come from the
		/// fixed names array, so at most three categories fit; a fourth would index past it. The
		/// background entry's exact text is what the no-background test strips with Replace, so
		/// changing its spacing or order here makes that Replace do nothing.
		/// </summary>
		private static string PromotionConfig(params string[][] categories)
		{
			string image = "https://promo.example/hd/image.png";
			string[] names = { "Explore", "Play", "Learn" };
			string list = "";
			for (int i = 0; i < categories.Length; i++)
			{
				list += (i == 0 ? "" : ", ") + "{'category': '" + names[i] + "', 'imageURL': '" + image + "', 'apps': [" + Apps(categories[i], image) + "]}";
			}
			return ("{'startscreen': {'name': 'More', 'icon': '" + image + "', 'title': {'en': 'More apps', 'de': 'Mehr Apps'}, 'background': {'en': '" + image + "'}},"
				+ " 'featured': {'name': 'Featured', 'banner': '" + image + "', 'icon': '" + image + "', 'trailerIcon': '" + image + "',"
				+ " 'appStoreLink': 'https://store.example/featured', 'trailerLink': 'https://store.example/trailer'},"
				+ " 'categories': [" + list + "]}").Replace('\'', '"');
		}

		/// <summary>
		/// Joins the apps with ", ", with no separator before the first. Each app's store link is
		/// store.example plus its name, which the Kelp test expects to be opened.
		/// </summary>
		private static string Apps(string[] names, string image)
		{
			string apps = "";
			foreach (string name in names)
			{
				apps += (apps == "" ? "" : ", ") + "{'name': '" + name + "', 'icon': '" + image + "', 'appStoreLink': 'https://store.example/" + name + "'}";
			}
			return apps;
		}

		/// <summary>A finger drags the other-apps list up, from its left edge where no app lies, until the promoted app is on the screen; its button.</summary>
		private static tk2dBetterButton ScrollToApp(IntroUIController intro, string appName)
		{
			// Drags up at most ten times while the app sits below 10% of the viewport's height.
			// After the tenth drag it returns the button wherever it is. An unknown name gives
			// null and fails on app.transform.
			tk2dBetterButton app = PromotedApp(intro, appName);
			for (int drag = 0; drag < 10 && TitleCamera().WorldToViewportPoint(app.transform.position).y < 0.1f; drag++)
			{
				Finger.Drag(new Vector2(30f, 100f), new Vector2(30f, 400f));
			}
			return app;
		}

		/// <summary>The button of the promoted app shown under that name, or null.</summary>
		private static tk2dBetterButton PromotedApp(IntroUIController intro, string appName)
		{
			// Returns the first text that matches; GetComponentInParent also checks the text's own
			// object.
			foreach (TextMesh text in intro.OtherAppsScrollviewContent.GetComponentsInChildren<TextMesh>())
			{
				if (text.text == appName)
				{
					return text.GetComponentInParent<tk2dBetterButton>();
				}
			}
			return null;
		}

		[Fact]
		public void TheParentsCornerOpensAfterTheRiddleAndItsTogglesWriteThePrefs()
		{
			Boot.Start();
			IntroUIController intro = OpenTitle();
			// With music on by default, the surf sound is present before anything is toggled.
			Assert.NotNull(GameObject.Find("SoundFX").transform.Find("surf"));

			OpenParentsCorner();

			Assert.True(intro.Visible);
			Assert.False(intro.parentsRiddle.activeSelf);
			// An open corner moves the parents menu to the title menu's height; the refused-riddle
			// test checks that it stays apart.
			Assert.Equal(intro.titleMenu.transform.position.y, intro.parentsMenu.transform.position.y);
			Assert.True(intro.musicButton.State);
			Assert.False(intro.saveButton.State);
			// The play tab shows: the hidden settings and feedback views take no taps.
			Press("music.toggle");
			Press("feedback.link");
			Assert.Equal("True", PlayerPrefs.GetString(IntroUIController.PlayMusicKey));
			Assert.Empty(EngineHost.OpenedURLs);
			// Once the settings tab shows, the toggle takes the tap. Two frames let the surf sound
			// object be removed.
			Press("settings.tap");
			Press("music.toggle");
			EngineHost.Step(2);
			Assert.Equal("False", PlayerPrefs.GetString(IntroUIController.PlayMusicKey));
			Assert.Null(GameObject.Find("SoundFX").transform.Find("surf"));
			// Switching to feedback fades its collection in and the play collection out.
			Press("feedback.tap");
			Assert.Equal(1f, Find<tkViewCollection>("feedback.collection").Alpha);
			Assert.Equal(0f, Find<tkViewCollection>("play.collection").Alpha);
		}

		[Fact]
		public void ChoosingALanguageStoresTheOverrideAndTheCornerFollowsIt()
		{
			Boot.Start();
			OpenTitle();
			OpenParentsCorner();

			Press("settings.tap");
			Press("German.button");

			// The override is kept as two keys: a flag and the language's name. The music label's
			// sprite collection switches to the German one.
			Assert.Equal(SystemLanguage.German, Localization.DefaultLanguage);
			Assert.Equal("True", PlayerPrefs.GetString("OverrideSystemLanguageKey"));
			Assert.Equal("German", PlayerPrefs.GetString("OverridenLanguageIndexKey"));
			Assert.False(Find<tkToggleButton>("English.button").State);
			Assert.Equal("settings-german", Find<tk2dSprite>("music.label").Collection.name);
			Press("back.button");
			EngineHost.RunFor(0.5f);
			// After going back, the shared label shows the German text.
			Assert.Equal("Zurück", Find<TextMesh>("label").text);
			OpenParentsCorner();
			// English is the device language here, so choosing it removes both keys instead of
			// storing English.
			Press("English.button");
			Assert.False(PlayerPrefs.HasKey("OverrideSystemLanguageKey"));
			Assert.False(PlayerPrefs.HasKey("OverridenLanguageIndexKey"));
		}

		[Fact]
		public void TheOtherAppsViewShowsTheFetchedAppsAndOpensAStoreLinkOnlyAfterTheRiddle()
		{
			// PromotionConfig names the three categories Explore, Play and Learn; Kelp sits in the
			// second.
			ServePromotion(new[] { "Tides", "Surf", "Shell", "Coral", "Wave", "Sand" }, new[] { "Reef", "Kelp", "Pier" }, new[] { "Dune" });
			Boot.Start();
			OpenTitle();
			// Ten frames give the promotion fetch and its images time to finish.
			EngineHost.Step(10);

			// The hidden view's list reaches down over Play; outside its window it lets the tap through.
			Press("play.button");
			EngineHost.RunFor(1f);
			Assert.Equal("menu", Application.loadedLevelName);
			// Returns to the title after the trip to the menu so the other-apps view can be
			// opened.
			IntroUIController intro = OpenTitle();
			EngineHost.Step(10);

			Press("otherapps.button");
			EngineHost.RunFor(0.5f);

			Assert.True(intro.OtherAppsViewAppsLayer.gameObject.activeSelf);
			// Each category with its shelves lies below the one before it.
			Transform content = intro.OtherAppsScrollviewContent;
			Bounds explore = TK2dUIItemBoundsHelper.GetRendererBoundsInChildren(content, content.Find("Explore"));
			Bounds play = TK2dUIItemBoundsHelper.GetRendererBoundsInChildren(content, content.Find("Play"));
			Bounds learn = TK2dUIItemBoundsHelper.GetRendererBoundsInChildren(content, content.Find("Learn"));
			Assert.True(play.max.y < explore.min.y && learn.max.y < play.min.y);
			Finger.Tap(TitleCamera(), ScrollToApp(intro, "Kelp").gameObject);
			EngineHost.Step(2);
			// Tapping an app raises the riddle; no link opens until it is answered.
			Assert.Empty(EngineHost.OpenedURLs);
			AnswerRiddle(true);
			Assert.Equal(new[] { "https://store.example/Kelp" }, EngineHost.OpenedURLs);
		}

		[Fact]
		public void AConfigWithoutABackgroundLoadsAndAnImageTheServerFailedToSendIsFetchedAgainOnTheNextStart()
		{
			string root = ServePromotion(new[] { "Tides" });
			string config = Path.Combine(root, "promo.example", "hd", "ad.json");
			// Strips the background entry from the served config. The image is then moved aside so
			// its download fails on this first start.
			File.WriteAllText(config, File.ReadAllText(config).Replace(", \"background\": {\"en\": \"https://promo.example/hd/image.png\"}", ""));
			string image = Path.Combine(root, "promo.example", "hd", "image.png");
			File.Move(image, image + ".later");
			Boot.Start();
			IntroUIController intro = OpenTitle();
			EngineHost.Step(10);

			Assert.NotNull(PromotedApp(intro, "Tides"));
			// Without a background in the config, no background is placed under the anchor.
			Assert.Equal(0, intro.otherAppsButton.transform.Find("background.anchor").childCount);

			File.Move(image + ".later", image);
			// Saving first keeps the prefs written by this start for the restart.
			PlayerPrefs.Save();
			Boot.Restart();
			intro = OpenTitle();
			EngineHost.Step(10);
			// The header is made from the image as served (4 pixels, 0.04 wide), not from the failed download's stand-in.
			Assert.Equal(0.04, intro.OtherAppsScrollviewContent.Find("Header").GetComponent<tk2dSprite>().CurrentSprite.bounds.size.x, 3);
		}

		[Fact]
		public void TheOtherAppsButtonShowsThePromotionsTitleInTheDevicesLanguage()
		{
			// The config's "de" title is "Mehr Apps", which the button should pick for a German
			// device.
			EngineHost.Language = SystemLanguage.German;
			ServePromotion(new[] { "Tides" });
			Boot.Start();
			IntroUIController intro = OpenTitle();
			EngineHost.Step(10);

			Assert.Equal("Mehr Apps", intro.otherAppsButtonTitle.text);
		}

		[Fact]
		public void ARefusedRiddleKeepsTheCornerClosedAndOpensNoLink()
		{
			ServePromotion(new[] { "Tides" });
			Boot.Start();
			IntroUIController intro = OpenTitle();
			EngineHost.Step(10);

			Press("parents.button");
			AnswerRiddle(false);
			Assert.False(intro.Visible);
			Assert.False(intro.parentsRiddle.activeSelf);
			// A refused riddle leaves the parents menu away from the title menu's height.
			Assert.NotEqual(intro.titleMenu.transform.position.y, intro.parentsMenu.transform.position.y);

			Press("otherapps.button");
			EngineHost.RunFor(0.5f);
			Finger.Tap(TitleCamera(), ScrollToApp(intro, "Tides").gameObject);
			EngineHost.Step(2);
			// A wrong answer on the store riddle opens nothing.
			AnswerRiddle(false);
			Assert.Empty(EngineHost.OpenedURLs);
		}

		[Fact]
		public void TheFirstStartSeedsTheSettingsAndALaterStartKeepsThem()
		{
			Boot.Start();
			OpenTitle();
			// The first start seeds music, voice-over and facts on, save-ocean off, and no tab
			// transition.
			Assert.Equal("True", PlayerPrefs.GetString(IntroUIController.PlayMusicKey));
			Assert.Equal("True", PlayerPrefs.GetString(IntroUIController.PlayVoiceOverKey));
			Assert.Equal("True", PlayerPrefs.GetString(IntroUIController.ShowFactsKey));
			Assert.Equal("False", PlayerPrefs.GetString(IntroUIController.SaveOceanKey));
			Assert.Equal("None", PlayerPrefs.GetString("ParentsCornerTabTransitionAnimation"));

			// A value saved before the restart must survive it; with music off, the surf sound is
			// absent.
			PlayerPrefs.SetString(IntroUIController.PlayMusicKey, "False");
			PlayerPrefs.Save();
			Boot.Restart();
			OpenTitle();

			Assert.Equal("False", PlayerPrefs.GetString(IntroUIController.PlayMusicKey));
			Assert.Null(GameObject.Find("SoundFX").transform.Find("surf"));
		}

		[Fact]
		public void TurningSaveOceanOffClearsTheSavedOcean()
		{
			Boot.Start();
			OpenTitle();
			OpenParentsCorner();
			Press("settings.tap");
			Press("save.toggle");
			Assert.Equal("True", PlayerPrefs.GetString(IntroUIController.SaveOceanKey));
			// A saved collection to check that turning saving off empties it.
			PlayerPrefs.SetString("fishcollection", ",reef");

			Press("save.toggle");

			Assert.Equal("False", PlayerPrefs.GetString(IntroUIController.SaveOceanKey));
			Assert.Equal("", PlayerPrefs.GetString("fishcollection"));
		}

		[Fact]
		public void AnUnsupportedDeviceLanguageFallsBackToEnglishAndADeviceChangeDropsTheOverride()
		{
			// Italian is not one of the offered languages, so the game falls back to English.
			EngineHost.Language = SystemLanguage.Italian;
			Boot.Start();
			OpenTitle();
			Assert.Equal(SystemLanguage.English, Localization.DefaultLanguage);
			Assert.True(Find<tkToggleButton>("English.button").State);
			OpenParentsCorner();
			Press("settings.tap");
			Press("German.button");
			// The device language at the time of the override is recorded beside it.
			Assert.Equal("Italian", PlayerPrefs.GetString("OverridenBaseLanguageIndexKey"));

			// A restart on the same device keeps the German override; once the device switches to
			// French, the override keys are dropped and French is used.
			Boot.Restart();
			Assert.Equal(SystemLanguage.German, Localization.DefaultLanguage);
			EngineHost.Language = SystemLanguage.French;
			Boot.Restart();

			Assert.Equal(SystemLanguage.French, Localization.DefaultLanguage);
			Assert.False(PlayerPrefs.HasKey("OverrideSystemLanguageKey"));
			Assert.False(PlayerPrefs.HasKey("OverridenLanguageIndexKey"));
		}

		[Fact]
		public void TheCachedPromotionConfigIsReusedWithinADayAndFetchedAgainAfter()
		{
			ServePromotion(new[] { "Fresh" });
			Boot.Start();
			// A cached config written an hour ago counts as fresh, so the served "Fresh" config is
			// not fetched.
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "config.txt"), PromotionConfig(new[] { "Cached" }));
			PlayerPrefs.SetString("UsesLocalizedCrossPromoPreviews", "True");
			PlayerPrefs.SetString("LastConfigUpdate", DateTime.UtcNow.AddHours(-1).ToString());
			PlayerPrefs.Save();
			IntroUIController intro = OpenTitle();
			EngineHost.Step(10);
			Assert.NotNull(PromotedApp(intro, "Cached"));

			// At 25 hours old the cache is stale, and the next start fetches the served config.
			PlayerPrefs.SetString("LastConfigUpdate", DateTime.UtcNow.AddHours(-25).ToString());
			PlayerPrefs.Save();
			Boot.Restart();
			intro = OpenTitle();
			EngineHost.Step(10);

			Assert.NotNull(PromotedApp(intro, "Fresh"));
		}

		[Fact]
		public void PlayPlaysItsSoundAndShowsTheGameMenu()
		{
			Boot.Start();
			OpenTitle();
			string sound = null;
			bool showMenu = false;
			// showMenu becomes true only if "title_play" was dispatched before SHOW_GAME_MENU,
			// which checks the order as well as both events.
			GameScene.MAIN.contextDispatcher.AddListener(SoundEvent.PLAY, (IEvent e) => sound = ((SoundEventData)e.data).SoundID);
			GameScene.MAIN.contextDispatcher.AddListener(MainEvent.SHOW_GAME_MENU, (IEvent e) => showMenu = sound == "title_play");

			Press("play.button");

			Assert.True(showMenu);
			// Leaving the title removes its controller.
			Assert.Null(UnityEngine.Object.FindObjectOfType<IntroUIController>());
		}
	}
}
