using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace Example
{
	/// <summary>
	/// The "intro" scene (the title screen): the IntroUIController object with its inspector wiring,
	/// the title buttons (tk2d buttons sending Play, PresentParentsView, PresentOtherApps), the
	/// parents' corner (Tapbar with its tabs and view collections, the settings toggles, the language
	/// buttons, the feedback view), the parents' riddle and its cover, the other-apps view with the
	/// promotion web view, the back key and StartsceneSuspendAppBehaviour; and the prefabs (art) the
	/// scene's code loads by name. Everything is built inactive and switched on at the end, as a
	/// loaded scene wakes with its references in place.
	/// </summary>
	public static partial class Scenes
	{
		private static readonly string[] CornerTabs = { "play", "more", "settings", "feedback" };

		static partial void PlaceIntro()
		{
			RegisterIntroPrefabs();
			// The title's camera shows 1536 units high (2048 across on a 4:3 screen), as the ocean's menu camera does,
			// the units the other-apps view is laid out in; it looks from in front of the riddle (z -50).
			GameObject camera = Part("intro.camera", null, new Vector3(0f, 0f, -100f));
			camera.AddComponent<Camera>().orthographic = true;
			camera.GetComponent<Camera>().orthographicSize = 768f;

			GameObject root = new GameObject("IntroUI");
			root.SetActive(false);
			IntroUIController intro = root.AddComponent<IntroUIController>();
			intro.camera = camera;
			intro.notifyOnSceneEnd = new List<GameObject>();
			intro.OtherAppsDownloadFinished = new Callback();
			intro.OtherAppsDownloadFinished.Target = root.transform;
			intro.OtherAppsDownloadFinished.ComponentName = "IntroUIController";
			intro.OtherAppsDownloadFinished.MethodName = "SetLocalizedOtherAppsButtonTitle";

			// The title: play, the parents' button and the other-apps button with its preview.
			intro.titleMenu = Part("title.menu", root, Vector3.zero);
			Button("play.button", intro.titleMenu, new Vector3(0f, -400f, 0f), root, "Play");
			intro.parentsButton = Button("parents.button", intro.titleMenu, new Vector3(-900f, 660f, 0f), root, "PresentParentsView");
			intro.otherAppsButton = Button("otherapps.button", intro.titleMenu, new Vector3(800f, 600f, 0f), root, "PresentOtherApps");
			MoveTransform slide = intro.otherAppsButton.AddComponent<MoveTransform>();
			slide.inPosition = intro.otherAppsButton.transform.localPosition;
			slide.outPosition = slide.inPosition + new Vector3(0f, 1000f, 0f);
			Part("background.anchor", intro.otherAppsButton, Vector3.zero);
			intro.otherAppsButtonTitle = Text("title", intro.otherAppsButton, new Vector3(0f, -240f, 0f));
			intro.introCover = Part("intro.cover", root, Vector3.zero);

			// The parents' corner waits below the screen until the riddle is solved. It lies in front of the
			// other-apps view (z -10), whose list may reach down onto the screen while that view is away.
			intro.parentsMenu = Part("parents.menu", root, new Vector3(0f, -1600f, -20f));
			foreach (string tab in CornerTabs)
			{
				Button(tab + ".tap", intro.parentsMenu, new Vector3(-600f + 400f * System.Array.IndexOf(CornerTabs, tab), 600f, 0f), null, null);
				GameObject collection = Part(tab + ".collection", intro.parentsMenu, Vector3.zero);
				collection.AddComponent<tkViewCollection>();
				GameObject scroll = Part(tab + ".scroll", collection, Vector3.zero);
				GameObject content = Part(tab + ".content", scroll, Vector3.zero);
				scroll.AddComponent<tk2dUIScrollableArea>().contentContainer = content;
				Part("localized", content, Vector3.zero);
				content.AddComponent<LocalizedParentsCornerContent>().identity = (LocalizedParentsCornerContent.Identity)System.Enum.Parse(typeof(LocalizedParentsCornerContent.Identity), tab);
			}
			intro.parentsMenu.AddComponent<Tapbar>();
			GameObject settings = intro.parentsMenu.transform.Find("settings.collection").gameObject;
			LocalizedSpriteCollectionGoup labels = ScriptableObject.CreateInstance<LocalizedSpriteCollectionGoup>();
			labels.LocalizedCollections = new List<LocalizedCollection>();
			foreach (SystemLanguage language in Localization.SupportedLanguages)
			{
				LocalizedCollection entry = new LocalizedCollection();
				entry.Language = language;
				entry.Collection = new tk2dSpriteCollectionData();
				entry.Collection.name = "settings-" + language.ToString().ToLower();
				labels.LocalizedCollections.Add(entry);
			}
			intro.musicButton = Toggle("music", settings, 200f, labels);
			intro.voiceOverButton = Toggle("voiceover", settings, 0f, labels);
			intro.factsButton = Toggle("facts", settings, -200f, labels);
			intro.saveButton = Toggle("save", settings, -400f, labels);
			GameObject languages = Part("languages", settings, new Vector3(0f, -640f, 0f));
			foreach (SystemLanguage language in Localization.SupportedLanguages)
			{
				Button(language + ".button", languages, new Vector3(-750f + 300f * languages.transform.childCount, 0f, 0f), null, null).AddComponent<tkToggleButton>();
			}
			languages.AddComponent<LanguageButtonGroup>();
			GameObject feedback = intro.parentsMenu.transform.Find("feedback.collection").gameObject;
			FeedbackViewController feedbackView = feedback.AddComponent<FeedbackViewController>();
			feedbackView.ScrollView = feedback.GetComponentInChildren<tk2dUIScrollableArea>(true);
			feedbackView.PrivacyPolicyView = Part("privacy.view", feedback, new Vector3(0f, -200f, 0f));
			feedbackView.PrivacyPolicyButton = Sprite("privacy.button", feedback, new Vector3(0f, -400f, 0f)).AddComponent<tk2dBetterButton>();
			feedbackView.PrivacyPolicyButton.targetObject = feedback;
			feedbackView.PrivacyPolicyButton.messageName = "DidPressPrivacyPolicyButton";
			Button("feedback.link", feedback, new Vector3(0f, -660f, 0f), null, null).AddComponent<Hyperlink>().URL = "mailto:feedback@example.com";
			GameObject back = Button("back.button", intro.parentsMenu, new Vector3(-900f, 660f, 0f), root, "NavigateBack");
			LocalizedTextMesh backLabel = Text("label", back, Vector3.zero).gameObject.AddComponent<LocalizedTextMesh>();
			SetField(backLabel, "localizedStrings", new LocalizedTextMesh.LocalizedString[] {
				Label(SystemLanguage.English, "Back"), Label(SystemLanguage.German, "Zurück"), Label(SystemLanguage.French, "Retour"),
				Label(SystemLanguage.Spanish, "Atrás"), Label(SystemLanguage.Russian, "Назад"), Label(SystemLanguage.Japanese, "戻る") });

			// The parents' riddle (an instance of the ui/ParentsRiddle prefab) over its dimming cover.
			intro.parentsRiddle = Part("ParentsRiddle", root, new Vector3(0f, 0f, -50f));
			intro.parentsRiddle.SetActive(false);
			ParentsRiddle riddle = intro.parentsRiddle.AddComponent<ParentsRiddle>();
			riddle.target = root;
			riddle.message = "ParentsRiddleDidSolveRiddle";
			GameObject cover = Part("riddle.cover", root, new Vector3(0f, 0f, -40f));
			cover.SetActive(false);
			cover.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Custom/AlphaPlane"));
			intro.belowParentsRiddleCover = cover.AddComponent<FadeInPlane>();
			intro.BackButton = Part("back.key", root, Vector3.zero).AddComponent<AndroidBackButtonBehaviour>();

			// The other-apps view waits above the screen, in front of the title; its apps are filled in from the
			// promotion config. Shown, the view lies at y -1600, so its parts lie 1600 above it. The apps' window
			// reaches from y 700 to the screen's bottom: the list's top (the featured apps and the download button)
			// shows first and a drag brings the categories' shelves up. The scroll area's collider is fitted to the
			// window's background (its item's bounds leave the list out) and lies behind the list.
			intro.OtherAppsView = Part("otherapps.view", root, new Vector3(0f, 1000f, -10f)).transform;
			GameObject appsBack = Button("otherapps.back", intro.OtherAppsView.gameObject, new Vector3(-900f, 2260f, 0f), root, "DismissOtherApps");
			appsBack.GetComponent<Collider>().enabled = false;
			appsBack.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
			intro.OtherAppsBackButton = appsBack.transform;
			intro.OtherAppsViewLoadingLayer = Part("loading", intro.OtherAppsView.gameObject, Vector3.zero).transform;
			intro.OtherAppsViewAppsLayer = Part("apps", intro.OtherAppsView.gameObject, new Vector3(0f, 2300f, 0f)).transform;
			GameObject appsScroll = Part("apps.scroll", intro.OtherAppsViewAppsLayer.gameObject, Vector3.zero);
			appsScroll.AddComponent<BoxCollider>().center = new Vector3(0f, 0f, 1f);
			appsScroll.GetComponent<BoxCollider>().enabled = false;
			intro.OtherAppsScrollviewContent = Part("apps.content", appsScroll, Vector3.zero).transform;
			appsScroll.AddComponent<tk2dUIItem>().editorIgnoreBounds = new Transform[] { intro.OtherAppsScrollviewContent };
			Part("apps.window", appsScroll, new Vector3(0f, -734f, 2f)).AddComponent<tk2dSprite>().scale = new Vector3(2048f, 1468f, 1f);
			intro.Scrollview = appsScroll.AddComponent<tk2dUIScrollableArea>();
			intro.Scrollview.contentContainer = intro.OtherAppsScrollviewContent.gameObject;
			intro.Scrollview.VisibleAreaLength = 1468f;
			GameObject download = Sprite("download.button", intro.OtherAppsScrollviewContent.gameObject, new Vector3(0f, -1300f, 0f));
			SetField(intro, "downloadButton", download.AddComponent<tk2dBetterButton>());
			PromotionWebView webView = Part("promotion.webview", intro.OtherAppsView.gameObject, Vector3.zero).AddComponent<PromotionWebView>();
			SetField(intro, "promotionWebView", webView);

			// The back key on the title sends the app to the background (Android) unless a view is open.
			StartsceneSuspendAppBehaviour suspend = Part("suspend", root, Vector3.zero).AddComponent<StartsceneSuspendAppBehaviour>();
			SetField(suspend, "introUIController", intro);
			SetField(suspend, "promotionWebView", webView);
			((UnityEvent)Field(intro.BackButton, "OnHitEscape").GetValue(intro.BackButton)).AddListener(suspend.ShouldSuspendApp);

			root.SetActive(true);
		}

		/// <summary>Prefabs the title screen loads by name: the parents' corner content per language and tab, the other-apps shelf and app template.</summary>
		private static void RegisterIntroPrefabs()
		{
			foreach (SystemLanguage language in Localization.SupportedLanguages)
			{
				foreach (string tab in CornerTabs)
				{
					string path = "Localization/" + language.ToString().ToLower() + "-" + tab + "-content";
					Text("text", EngineHost.CreatePrefab(path), Vector3.zero);
				}
			}
			EngineHost.CreatePrefab("shelf.sprite").AddComponent<tk2dSprite>();
			GameObject app = EngineHost.CreatePrefab("app.template");
			app.AddComponent<tk2dSprite>().scale = new Vector3(300f, 300f, 1f);
			Text("name", app, new Vector3(0f, -150f, 0f));
			Part("icon.anchor", app, Vector3.zero);
		}

		private static GameObject Part(string name, GameObject parent, Vector3 localPosition)
		{
			GameObject part = new GameObject(name);
			if (parent != null)
			{
				part.transform.parent = parent.transform;
			}
			part.transform.localPosition = localPosition;
			return part;
		}

		private static TextMesh Text(string name, GameObject parent, Vector3 localPosition)
		{
			GameObject part = Part(name, parent, localPosition);
			part.AddComponent<MeshRenderer>();
			return part.AddComponent<TextMesh>();
		}

		/// <summary>A sprite that takes taps (a collider around it).</summary>
		private static GameObject Sprite(string name, GameObject parent, Vector3 localPosition)
		{
			GameObject sprite = Part(name, parent, localPosition);
			sprite.AddComponent<BoxCollider>().size = new Vector3(200f, 200f, 1f);
			sprite.AddComponent<tk2dSprite>();
			return sprite;
		}

		/// <summary>A tapped sprite with a tk2d button sending message to target (when given).</summary>
		private static GameObject Button(string name, GameObject parent, Vector3 localPosition, GameObject target, string message)
		{
			GameObject button = Sprite(name, parent, localPosition);
			tk2dButton tap = button.AddComponent<tk2dButton>();
			tap.targetObject = target;
			tap.messageName = message;
			return button;
		}

		/// <summary>A setting: its localized label sprite, laid out left of its on/off toggle.</summary>
		private static tkToggleButton Toggle(string name, GameObject parent, float y, LocalizedSpriteCollectionGoup labels)
		{
			GameObject toggle = Button(name + ".toggle", parent, new Vector3(400f, y, 0f), null, null);
			GameObject label = Part(name + ".label", parent, new Vector3(-400f, y, 0f));
			label.AddComponent<tk2dSprite>().SetSprite(name);
			label.AddComponent<LayoutToggleButton>().toggleButton = toggle.GetComponent<tk2dSprite>();
			label.AddComponent<LocalizedTK2dSprite>().LocalizedCollectionsBundle = labels;
			return toggle.AddComponent<tkToggleButton>();
		}

		private static LocalizedTextMesh.LocalizedString Label(SystemLanguage language, string text)
		{
			LocalizedTextMesh.LocalizedString label = new LocalizedTextMesh.LocalizedString();
			label.language = language;
			label.text = text;
			label.characterSize = 12f;
			return label;
		}

		private static FieldInfo Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}
	}
}
