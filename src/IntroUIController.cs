/*
 * Runs the title screen. Awake writes default sound, facts and save settings to PlayerPrefs on
 * first launch, and the parents-corner toggles later write their state back as "True"/"False"
 * strings. The parents menu slides in only after the parents riddle reports success. The riddle
 * component's message field names the method in this class that receives that result. Awake also
 * starts LoadOtherAppsView, which reads a cross-promotion JSON config (cached on disk, cleared
 * every 24 hours), fetches each image from cache or network in turn, builds the other-apps scroll
 * view and then sets otherAppsViewLoaded, which PresentOtherApps waits on. Every store or trailer
 * link in that view runs only after another riddle check through PerformIfParent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;
using System.Linq;
using System.IO;
using System.Text;

using com.eltetro;

public class IntroUIController : MonoBehaviour
{
	
	/// <summary>
	/// Set only by BeginLoadingLevel, which starts loading the main scene with activation held
	/// back.
	/// </summary>
	private AsyncOperation loadingOperation;
	
	bool asyncLoading = true;
	
	public GameObject musicSouce;
	
	/// <summary>
	/// PresentNextScene sends "SceneWillEnd" to each non-null entry before this object destroys
	/// itself.
	/// </summary>
	public List<GameObject> notifyOnSceneEnd;

	/// <summary>
	/// Awake finds this by the name "play.button". Its collider is off while the parents menu is
	/// shown and back on after NavigateBack.
	/// </summary>
	private GameObject playButton;
	
	public GameObject parentsButton;
	
	public GameObject introCover;

	public GameObject otherAppsButton;

	public TextMesh otherAppsButtonTitle;
	
	[SerializeField]
	private tk2dBetterButton downloadButton;
	
	/// <summary>
	/// Handle of the running background reload, kept so a new language change can stop it before
	/// starting another reload that would set the same sprite.
	/// </summary>
	private Coroutine otherAppsReload;

	/// <summary>
	/// The background sprite made by the last SetOtherAppsBackgroundSprite call. It is destroyed
	/// whenever a newer one replaces it.
	/// </summary>
	private GameObject otherAppsPreviewBackground;

	public GameObject camera;
	
	public GameObject parentsMenu;
	
	public GameObject titleMenu;
	
	public tkToggleButton musicButton;
	
	public tkToggleButton voiceOverButton;
	
	public tkToggleButton factsButton;
	
	public tkToggleButton saveButton;
	
	/// <summary>
	/// Resting place of the parents menu, captured in Awake before any tween moves it. NavigateBack
	/// slides the menu back here.
	/// </summary>
	private Vector3 dismissedParentsCornerPosition;
	
	/// <summary>
	/// The four setting keys hold bool.ToString() text and are read with bool.Parse, so readers
	/// depend on Awake having written them on first launch.
	/// </summary>
	public static readonly string ShowFactsKey = "ShowFacts";
	
	public static readonly string PlayMusicKey = "PlayMusic";
	
	public static readonly string PlayVoiceOverKey = "PlayerVoiceOver";
	
	public static readonly string SaveOceanKey = "SaveOcean";
	
	/// <summary>
	/// Becomes true as the parents menu starts sliding in and false only when the slide-out tween
	/// completes.
	/// </summary>
	public bool Visible { get; private set; }
	
	public IntroUIController.Test[] tests;
	
	public class Test
	{
		public string Name = "Name";
		
		public int Nummber = 1;
	}	
	
	#region Parents Riddle
	public GameObject parentsRiddle;
	
	/// <summary>
	/// Dimming plane shown under the riddle. PresentParentsRiddle caps its fade at 0.4 and
	/// DismissParentsRiddle fades it out.
	/// </summary>
	public FadeInPlane belowParentsRiddleCover;
	
	public AndroidBackButtonBehaviour BackButton;
	#endregion

	#region Other Apps View
	[SerializeField]
	private PromotionWebView promotionWebView;

	/// <summary>
	/// Set only at the very end of LoadOtherAppsView. PresentOtherApps polls it every frame, so it
	/// stays false if loading stops early, for example after the retries run out.
	/// </summary>
	private bool otherAppsViewLoaded;
	public Transform OtherAppsBackButton;
	
	public Transform OtherAppsViewLoadingLayer;
	
	public Transform OtherAppsViewAppsLayer;
	
	public tk2dUIScrollableArea Scrollview;
	
	public Transform OtherAppsView;
	
	public Transform OtherAppsScrollviewContent;
	
	/// <summary>
	/// Invoked once the config is parsed and the start-screen background is handled, before the
	/// remaining images are fetched.
	/// </summary>
	[Callback]
	public Callback OtherAppsDownloadFinished;
	
	/// <summary>
	/// Loop condition of PerformIfParentCoroutine. Both ParentsRiddleDidSolveOtherAppsRiddle and
	/// DismissParentsRiddle clear it, which ends that wait.
	/// </summary>
	private bool solvingOtherAppsParentsRiddle;
	
	/// <summary>
	/// Result of the last riddle started by PerformIfParentCoroutine. It is reset to false before
	/// each attempt.
	/// </summary>
	private bool otherAppsParentsRiddleSolved;
	#endregion
	
	/// <summary>
	/// Caps the restarts of LoadOtherAppsView at 3 when no config text is obtained. It is never
	/// reset, so one instance makes at most four attempts in total.
	/// </summary>
	private int retryCount;
	
	/// <summary>
	/// Per-language title strings from the config, keyed by language code such as "de".
	/// </summary>
	private Dictionary<string, object> startscreenTitles;
	
	/// <summary>
	/// Per-language background URLs from the config, kept so a language change can pick a new URL
	/// without reloading the config.
	/// </summary>
	private Dictionary<string, object> startscreenBackgroundURLs;
	
	/// <summary>
	/// Multiplier for the fixed 113 sprite scale in SetOtherAppsBackgroundSprite. On a phone, as
	/// IsPhone decides, the sprite scale becomes about 133 instead of 113.
	/// </summary>
	private float BackgroundScale
	{
		get
		{
			float scale = this.IsPhone ? 1.1769911f : 1f;
			Debug.Log("backgroundscale: " + scale + " isPhone: " + this.IsPhone);
			return scale;
		}
	}
	
	private float IconScale
	{
		get
		{
			float scale = this.IsPhone ? 1.3f : (1f);
			
			return scale;
		}
	}
	
	/// <summary>
	/// Runs only when the cache had no usable copy. It slides the button out, downloads the image,
	/// caches it if the download had no error, swaps in the new sprite and slides the button back
	/// in, each step waiting for the previous one.
	/// </summary>
	private IEnumerator ReloadOtherAppsBackground(string backgroundURL)
	{
		yield return StartCoroutine(otherAppsButton.GetComponent<MoveTransform>().AnimateOut());
		
		print("download startscreen background");
		
		WWW startscreenBackgroundDownload = new WWW(backgroundURL);
		yield return startscreenBackgroundDownload;
		
		print("write startscreen background...");
		CacheTextureWithIdentifier(backgroundURL, startscreenBackgroundDownload);
		print("OK");

		Texture2D background = startscreenBackgroundDownload.texture;
		
		SetOtherAppsBackgroundSprite(background);

		yield return StartCoroutine(otherAppsButton.GetComponent<MoveTransform>().AnimateIn());
	}
	
	/// <summary>
	/// Runs after Awake has seeded the settings, so bool.Parse finds a stored value. With music on,
	/// it fades out the "highlife2" loop over 1 second and starts the "surf" loop. All four toggles
	/// share one change handler.
	/// </summary>
	void Start() 
	{
		Notification.React("LocalizationChangedNotification", LanguageChanged);

		bool playMusic = bool.Parse((string)PlayerPrefs.GetString(PlayMusicKey));
		if (playMusic) {
			SoundLoopData killdata = new SoundLoopData(id: "highlife2", canceled: ()=> {}, fadingTime: 1f, force: false, fadeMode: SoundLoopData.FadeMode.EaseInOut, fadeOutFrom: 0.3f, fadeInFrom: 0f, fadeTo: 1f);
            
            GameScene.MAIN.contextDispatcher.Dispatch(SoundLoopEvent.KILL, killdata);

			SoundLoopData kdata = new SoundLoopData(id: "surf", canceled: ()=> {}, fadingTime: 0.1f, force: false, 
						fadeMode: SoundLoopData.FadeMode.EaseInOut, fadeOutFrom: 0f, fadeInFrom: 0.25f, fadeTo: 1f);
            GameScene.MAIN.contextDispatcher.Dispatch(SoundLoopEvent.PLAY, kdata);
		}

		musicButton.ToggleButtonChangedValue += ToggleButtonChangedValue;
		voiceOverButton.ToggleButtonChangedValue += ToggleButtonChangedValue;
		factsButton.ToggleButtonChangedValue += ToggleButtonChangedValue;
		saveButton.ToggleButtonChangedValue += ToggleButtonChangedValue;
	}
	
	void Awake() 
	{
		asyncLoading = true;
		
		//Load play settings to defaults if never changed.
		
		if (!PlayerPrefs.HasKey("DurationSpendInSuspentionNeededToReturnToTitleScreen")) {
			PlayerPrefs.SetString(PlayMusicKey, true.ToString());
			PlayerPrefs.SetString(PlayVoiceOverKey, true.ToString());
			PlayerPrefs.SetString(ShowFactsKey, true.ToString());
			PlayerPrefs.SetString(SaveOceanKey, false.ToString());
			
			PlayerPrefs.SetString("ParentsCornerTabTransitionAnimation", "None");			
			// This key is also the first-run marker tested above, so the five defaults are written
			// only while it is missing and a player's later choices survive relaunches.
			PlayerPrefs.SetFloat("DurationSpendInSuspentionNeededToReturnToTitleScreen", float.MaxValue);
		}
		
		int launchCount = (int)PlayerPrefs.GetInt("ApplicationLaunchCountKey");
		

		// Must be read here, before ParentsRiddleDidSolveRiddle first tweens the menu, or
		// NavigateBack would return the menu to the wrong place.
		this.dismissedParentsCornerPosition = this.parentsMenu.transform.position;
		this.playButton = GameObject.Find("play.button");
		
		this.introCover.SetActive(true);
		
		Input.multiTouchEnabled = true;
		
		// Loading starts at Awake, so the promotion content is usually ready before the user opens
		// it. PresentOtherApps covers the case where it isn't.
		StartCoroutine(LoadOtherAppsView());
	}
	
	void OnDestroy()
	{
		Notification.Ignore("LocalizationChangedNotification", LanguageChanged);
	}
	
	/// <summary>
	/// A language change re-picks only the background image for the other-apps button.
	/// </summary>
	private void LanguageChanged()
	{
		SetLocalizedOtherAppsBackground();
	}
	
	/// <summary>
	/// A config that hasn't loaded yet leaves startscreenBackgroundURLs null, so the URL is empty
	/// and the method returns after a warning. A cached copy younger than 24 hours is used
	/// directly. Otherwise any reload in progress is stopped and a new one started.
	/// </summary>
	private void SetLocalizedOtherAppsBackground()
	{
		string backgroundURL = LocalizedBackgroundURLFromURLs(startscreenBackgroundURLs);
		if (string.IsNullOrEmpty(backgroundURL)) {
			Debug.LogWarning("No background URL");
			return;
		}
		
		Texture2D background = CachedTextureWithIdentifier(backgroundURL, System.TimeSpan.FromHours(24));
		if (background != null) {
			SetOtherAppsBackgroundSprite(background);
		} else {
			if (otherAppsReload != null) {
				StopCoroutine(otherAppsReload);
			}
			otherAppsReload = StartCoroutine(ReloadOtherAppsBackground(backgroundURL));
		}
	}
	
	private void SetLocalizedOtherAppsButtonTitle()
	{
		string title = string.Empty;
		Dictionary<SystemLanguage, string> languageCodes = new Dictionary<SystemLanguage, string>() {
			{ SystemLanguage.English, "en" },
			{ SystemLanguage.German, "de" },
			{ SystemLanguage.ChineseSimplified, "zh_HANS" },
			{ SystemLanguage.Chinese, "zh_HANS" },
			{ SystemLanguage.ChineseTraditional, "zh_HANT" },
			{ SystemLanguage.Arabic, "ar" },
			{ SystemLanguage.Japanese, "jp" },
			{ SystemLanguage.French, "fr" },
			{ SystemLanguage.Spanish, "es" },
			{ SystemLanguage.Russian, "ru" }
		};
		if (startscreenTitles != null && languageCodes.ContainsKey(Localization.DefaultLanguage)) {
			string languageCode = languageCodes[Localization.DefaultLanguage];
			object localizedTitle;
			if (startscreenTitles.TryGetValue(languageCode, out localizedTitle) && localizedTitle is string) {
				title = localizedTitle as string;
			}
		}
		otherAppsButtonTitle.text = title;
	}
	
	/// <summary>
	/// Maps the current language to a config code. A language missing from the table returns an
	/// empty string with no English fallback. A code missing from URLs falls back to "en". A
	/// present value that isn't a string gives an empty string. For example, German with only
	/// {"en": u} returns u, while a language outside the table returns "".
	/// </summary>
	private string LocalizedBackgroundURLFromURLs(Dictionary<string, object> URLs)
	{
		string backgroundURL = string.Empty;
		Dictionary<SystemLanguage, string> languageCodes = new Dictionary<SystemLanguage, string>() {
			{ SystemLanguage.English, "en" },
			{ SystemLanguage.German, "de" },
			{ SystemLanguage.ChineseSimplified, "zh_HANS" },
			{ SystemLanguage.Chinese, "zh_HANS" },
			{ SystemLanguage.ChineseTraditional, "zh_HANT" },
			{ SystemLanguage.Arabic, "ar" },
			{ SystemLanguage.Japanese, "jp" },
			{ SystemLanguage.French, "fr" },
			{ SystemLanguage.Spanish, "es" },
			{ SystemLanguage.Russian, "ru" }
		};
		if (URLs != null && languageCodes.ContainsKey(Localization.DefaultLanguage)) {
			string languageCode = languageCodes[Localization.DefaultLanguage];
			object localizedURL;
			if (URLs.TryGetValue(languageCode, out localizedURL)) {
				if (localizedURL is string) {
					backgroundURL = localizedURL as string;
				}
			} else {
				URLs.TryGetValue("en", out localizedURL);
				if (localizedURL is string) {
					backgroundURL = localizedURL as string;
				}
			}
		}
		return backgroundURL;
	}
	
	private IEnumerator BeginLoadingLevel()
	{
		this.loadingOperation = Application.LoadLevelAsync(GameScene.MAIN.id);
		this.loadingOperation.allowSceneActivation = false;
		
		yield return loadingOperation;
	}
	
	/// <summary>
	/// Listeners are notified first, while the title UI still exists. The game menu event is then
	/// dispatched and this object destroyed. Null entries are skipped, including ones Unity has
	/// already destroyed, since they compare equal to null.
	/// </summary>
	private void PresentNextScene()
	{
		foreach (GameObject go in this.notifyOnSceneEnd)
		{
			if (go != null)
			{
				go.SendMessage("SceneWillEnd", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		
		GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.SHOW_GAME_MENU);
		Destroy(this.gameObject);
	}
	
	private void Play()
	{
		
		SoundEventData data = new SoundEventData("title_play", delegate() {}, -1f, "SoundFX", null, null);
		GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, data);
		
		PresentNextScene();
	}

	/// <summary>
	/// Reverses what ParentsRiddleDidSolveRiddle set up. It unhooks the back button, re-enables the
	/// parents button and the play collider, and slides the menu back over 0.2 seconds. Visible
	/// turns false only when the tween completes.
	/// </summary>
	private void NavigateBack()
	{
		if ((bool)BackButton) {
			BackButton.OnReturn -= NavigateBack;
		}
		
		//Recognize the gesture for displaying the menu again.
		
		if ((bool)this.parentsButton)
		{
			this.parentsButton.GetComponent<tk2dButton>().enabled = true;
		}
		this.playButton.GetComponent<Collider>().enabled = true;
		
		Go.to(this.parentsMenu.transform, 0.2f, new GoTweenConfig().position(this.dismissedParentsCornerPosition, false).setEaseType(GoEaseType.SineIn).onComplete(delegate(AbstractGoTween tween) {
			this.Visible = false;
		}));
		
		//We might have changed the localization to something else temporarily.
		
		foreach (LocalizedTextMesh text in base.GetComponentsInChildren<LocalizedTextMesh>())
		{
			// Awake is invoked by name on each LocalizedTextMesh under this object.
			// DontRequireReceiver keeps it silent for any that lack one.
			text.SendMessage("Awake", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	#region Parents Creen
	/// <summary>
	/// Toggle states are loaded from PlayerPrefs before the riddle is shown, so the menu is ready
	/// if the riddle succeeds.
	/// </summary>
	private void PresentParentsView()
	{
		ParentsViewWillAppear();
		PresentParentsRiddle();
	}
	
	/// <summary>
	/// Shared by the parents menu and the other-apps link checks. Which method hears the result
	/// depends on the riddle's message field, which the caller or the last DismissParentsRiddle has
	/// set.
	/// </summary>
	private void PresentParentsRiddle()
	{
		this.parentsRiddle.SetActive(true);
		this.belowParentsRiddleCover.gameObject.SetActive(true);
		
		this.belowParentsRiddleCover.Max = 0.4f;
		this.belowParentsRiddleCover.FadeIn(()=> {
			
		});
	}
	
	/// <summary>
	/// Pushes the four stored settings into the toggles before the menu appears, so they show the
	/// saved values rather than leftover ones.
	/// </summary>
	private void ParentsViewWillAppear()
	{
		bool factsOn = bool.Parse((string)PlayerPrefs.GetString(ShowFactsKey));
		this.factsButton.SetState(factsOn, false);
		
		bool musicOn = bool.Parse((string)PlayerPrefs.GetString(PlayMusicKey));
		this.musicButton.SetState(musicOn, false);
		
		bool voiceOverOn = bool.Parse((string)PlayerPrefs.GetString(PlayVoiceOverKey));
		this.voiceOverButton.SetState(voiceOverOn, false);
		
		bool saveOceanOn = bool.Parse((string)PlayerPrefs.GetString(SaveOceanKey));
		this.saveButton.SetState(saveOceanOn, false);
	}
	
	/// <summary>
	/// Routes by the sender's identity. The value argument is ignored because each handler reads
	/// sender.State itself.
	/// </summary>
	private void ToggleButtonChangedValue(tkToggleButton sender, bool value)
	{
		if (sender == factsButton)
		{
			ToggleFacts(sender);
		}
		else if (sender == musicButton)
		{
			ToggleMusic(sender);
		}
		else if (sender == saveButton)
		{
			ToggleSave(sender);
		}
		else if (sender == voiceOverButton)
		{
			ToggleVoiceOver(sender);
		}
	}
	
	/// <summary>
	/// PlayerPrefs is written only when the toggle differs from the stored value.
	/// </summary>
	private void ToggleFacts(tkToggleButton sender)
	{
		bool factsCurrentlyShown = bool.Parse((string)PlayerPrefs.GetString(ShowFactsKey));
		if (sender.State != factsCurrentlyShown)
		{
			PlayerPrefs.SetString(ShowFactsKey, sender.State.ToString());
		}
	}
	
	/// <summary>
	/// Turning music off kills both the "highlife2" and "surf" loops. Turning it back on restarts
	/// only "surf", with the same fade used in Start.
	/// </summary>
	private void ToggleMusic(tkToggleButton sender)
	{
		bool playingMusicCurrently = bool.Parse((string)PlayerPrefs.GetString(PlayMusicKey));
		if (sender.State != playingMusicCurrently)
		{
			PlayerPrefs.SetString(PlayMusicKey, sender.State.ToString());
			
			bool playingMusic = bool.Parse((string)PlayerPrefs.GetString(PlayMusicKey));
			if (!playingMusic) {
				
				{
	            var data = new SoundLoopData(id: "highlife2", canceled: ()=> {}, fadingTime: 1f, force: false, 
								fadeMode: SoundLoopData.FadeMode.None,
								fadeOutFrom: 0.0f, fadeInFrom: 1.0f, fadeTo: 1f);
            	GameScene.MAIN.contextDispatcher.Dispatch(SoundLoopEvent.KILL, data);
            	}
				
				{
	            var data = new SoundLoopData(id: "surf", canceled: ()=> {}, fadingTime: 1f, force: false, 
								fadeMode: SoundLoopData.FadeMode.None,
								fadeOutFrom: 0.0f, fadeInFrom: 1.0f, fadeTo: 1f);
            	GameScene.MAIN.contextDispatcher.Dispatch(SoundLoopEvent.KILL, data);
            	}
            
   	  	    } else {
   					{
                var data = new SoundLoopData(id: "surf", canceled: ()=> {}, fadingTime: 0.1f, force: false, 
							fadeMode: SoundLoopData.FadeMode.EaseInOut, fadeOutFrom: 0f, fadeInFrom: 0.25f, fadeTo: 1f);
                GameScene.MAIN.contextDispatcher.Dispatch(SoundLoopEvent.PLAY, data);
               }
             
            }
		}
	}
	
	private void ToggleVoiceOver(tkToggleButton sender)
	{
		bool voiceOverCurrentlyOn = bool.Parse((string)PlayerPrefs.GetString(PlayVoiceOverKey));
		if (sender.State != voiceOverCurrentlyOn)
		{
			PlayerPrefs.SetString(PlayVoiceOverKey, sender.State.ToString());
		}
	}
	
	/// <summary>
	/// Switching from on to off clears the aquarium data before false is stored. Switching on only
	/// stores true.
	/// </summary>
	private void ToggleSave(tkToggleButton sender)
	{
		bool saveOceanCurrentlyOn = bool.Parse((string)PlayerPrefs.GetString(SaveOceanKey));
		if (sender.State != saveOceanCurrentlyOn)
		{
			// This repeats the read above, so the condition holds exactly when the stored value
			// was true and the toggle is now off.
			if (bool.Parse((string)PlayerPrefs.GetString(SaveOceanKey)) && !sender.State) {
				AquariumSpaw.instance.ClearData();
			}
			
			PlayerPrefs.SetString(SaveOceanKey, sender.State.ToString());
		}
	}
	#endregion
	
	#region Parents Riddle
	/// <summary>
	/// On success, it hooks the back button to NavigateBack, disables the play collider and the
	/// parents button, and reloads every localized content and sprite in the menu. It then slides
	/// the menu over 0.2 seconds to the title menu's x and y, keeping its own z, and hides the
	/// riddle once the menu arrives. On failure, the riddle is hidden at once.
	/// </summary>
	private void ParentsRiddleDidSolveRiddle(bool solved)
	{
		if (solved)
		{
			// The first-presentation marker is written only once and never changed afterwards.
			if (!PlayerPrefs.HasKey("DidPresentParentsMenuOnceKey"))
			{
				PlayerPrefs.SetString("DidPresentParentsMenuOnceKey", true.ToString());
			}
			if ((bool)BackButton) {
				BackButton.OnReturn += NavigateBack;
			}

			this.playButton.GetComponent<Collider>().enabled = false;
			
			//Display the parents menu.
			
			if ((bool)this.parentsButton)
			{
				this.parentsButton.GetComponent<tk2dButton>().enabled = false;
			}
			
			LocalizedParentsCornerContent[] localizedParentsContent = this.parentsMenu.GetComponentsInChildren<LocalizedParentsCornerContent>();
			foreach (LocalizedParentsCornerContent localizedParents in localizedParentsContent)
			{
				localizedParents.Reload();
			}
			
			LocalizedTK2dSprite[] localizedImages = this.parentsMenu.GetComponentsInChildren<LocalizedTK2dSprite>();
			foreach (LocalizedTK2dSprite localizedSprite in localizedImages)
			{
				localizedSprite.Reload();
			}
			
			this.Visible = true;
			Transform transform = this.parentsMenu.transform;
			float duration = 0.2f;
			GoTweenConfig config = new GoTweenConfig();
			Go.to(transform, duration, config.position(new Vector3(this.titleMenu.transform.position.x, this.titleMenu.transform.position.y, this.parentsMenu.transform.position.z), false).setEaseType(GoEaseType.SineOut).onComplete(delegate(AbstractGoTween tween) {
				//Hide the parents riddle again.
				
				this.DismissParentsRiddle();
			}));
		}
		else
		{
			this.DismissParentsRiddle();
		}
	}
	
	/// <summary>
	/// Resets the message to "ParentsRiddleDidSolveRiddle", so the next plain riddle routes to the
	/// parents menu even after an other-apps check. Clearing solvingOtherAppsParentsRiddle here
	/// also releases any PerformIfParentCoroutine still waiting. The cover fades out only if it is
	/// active.
	/// </summary>
	private void DismissParentsRiddle()
	{
		this.parentsRiddle.SetActive(false);
		this.parentsRiddle.GetComponent<ParentsRiddle>().message = "ParentsRiddleDidSolveRiddle";
		this.solvingOtherAppsParentsRiddle = false;
		if (this.belowParentsRiddleCover.gameObject.activeSelf)
		{
			this.belowParentsRiddleCover.FadeOut(()=>
			{
				this.belowParentsRiddleCover.gameObject.SetActive(false);
			});
		}
	}
	
	/// <summary>
	/// Receives the riddle result while the message field points here. Clearing the flag ends the
	/// wait loop in PerformIfParentCoroutine.
	/// </summary>
	private void ParentsRiddleDidSolveOtherAppsRiddle(bool solved)
	{
		this.otherAppsParentsRiddleSolved = solved;
		this.solvingOtherAppsParentsRiddle = false;
	}
	
	/// <summary>
	/// Reroutes the riddle's result to ParentsRiddleDidSolveOtherAppsRiddle and shows the riddle.
	/// It then waits at the end of each frame until the flag clears. The riddle is dismissed either
	/// way, and action runs only when it was solved.
	/// </summary>
	private IEnumerator PerformIfParentCoroutine(System.Action action)
	{	
		ParentsRiddle parentsRiddleController = this.parentsRiddle.GetComponent<ParentsRiddle>();
		otherAppsParentsRiddleSolved = false;
		solvingOtherAppsParentsRiddle = true;
		parentsRiddleController.message = "ParentsRiddleDidSolveOtherAppsRiddle";
		PresentParentsRiddle();
		while (solvingOtherAppsParentsRiddle)
		{
			yield return new WaitForEndOfFrame();
		}
		if (otherAppsParentsRiddleSolved)
		{
			//The parents riddle solved successfully. Dismiss it and perform the action.
			
			DismissParentsRiddle();
		}
		else
		{
			//The parents riddle failed. Dismiss it and do nothing.
			
			DismissParentsRiddle();
			yield break;
		}
		action();
	}
	
	/// <summary>
	/// Returns at once. The action runs later, and only if the riddle succeeds.
	/// </summary>
	private void PerformIfParent(System.Action action)
	{
		StartCoroutine(PerformIfParentCoroutine(action));
	}
	#endregion
	
	/// <summary>
	/// Uses real time, so the fade runs even when Time.timeScale is 0. With a duration of 0.42, a
	/// frame at 0.21 seconds sets the colour halfway. The final assignment lands exactly on
	/// targetColor. A duration of 0 skips the loop and sets the target at once.
	/// </summary>
	private IEnumerator FadeSprite(tk2dSprite sprite, Color targetColor, float duration)
	{
		float startTime = Time.realtimeSinceStartup;
		Color startColor = sprite.color;
		
		while (Time.realtimeSinceStartup - startTime < duration)
		{
			float progress = Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / duration);
			Color newColor = Color.Lerp(startColor, targetColor, progress);
			sprite.color = newColor;
			yield return new WaitForEndOfFrame();
		}
		
		sprite.color = targetColor;
	}
	
	
	/// <summary>
	/// Slides the view to y -1600 over 0.45 seconds, enables and fades in the back button, enables
	/// the scroll collider and shows the web view. If the content isn't built yet, a loading layer
	/// shows until otherAppsViewLoaded turns true. The back button and the web view's close event
	/// are hooked only after that.
	/// </summary>
	private IEnumerator PresentOtherApps()
	{
		Analytics.LogEvent("Visited Promotion", false);
		
		this.OtherAppsView.GetComponent<Transform>().positionTo(0.45f, new Vector3(0f, -1600f, this.OtherAppsView.transform.position.z), false);
		this.OtherAppsBackButton.GetComponent<Collider>().enabled = true;
		StartCoroutine(FadeSprite(this.OtherAppsBackButton.GetComponent<tk2dSprite>(), Color.white, 0.42f));

		this.Scrollview.gameObject.GetComponent<Collider>().enabled = true;

		promotionWebView.Show();
		
		if (otherAppsViewLoaded)
		{
			DisplayOtherApps();
		}
		else
		{
			DisplayLoadingIndicator();
			while (!otherAppsViewLoaded)
			{
				yield return null;
			}
			DisplayOtherApps();
		}

		yield return null;
		bool visitCounted = false;
				
		if ((bool)BackButton) {
			BackButton.OnReturn += DismissOtherApps;
		}
		Debug.Log("IntroUIController: Register for webview should close message");
		promotionWebView.WebViewShouldClose += WebViewShouldClose;
		visitCounted = true;
		if (!visitCounted) {
			Debug.Log("IntroUIController: Did not perform android customizations");
		}
	}

	/// <summary>
	/// Both paths return false. An exception from DismissOtherApps is logged instead of escaping
	/// into the web view's caller.
	/// </summary>
	bool WebViewShouldClose() {
		try
		{
			DismissOtherApps();
	
		}
		catch (Exception e) {
			Debug.LogFormat("IntroUIController: Exception after recieved webview should close message. Exception: {0}", e);
			return false;
		}
		Debug.Log("IntroUIController: Recieved webview should close message");
		return false;
	}

	/// <summary>
	/// Mirrors PresentOtherApps. It disables the back button and fades it to clear, slides the view
	/// to y 1000 and hides the web view. The handlers are also unhooked; removing a handler that
	/// isn't attached does nothing for a C# event.
	/// </summary>
	public void DismissOtherApps()
	{
		this.OtherAppsBackButton.GetComponent<Collider>().enabled = false;
		StartCoroutine(FadeSprite(this.OtherAppsBackButton.GetComponent<tk2dSprite>(), new Color(1f, 1f, 1f, 0f), 0.42f));

		this.OtherAppsView.GetComponent<Transform>().positionTo(0.45f, new Vector3(0f, 1000f, this.OtherAppsView.transform.position.z), false);
		
		Debug.Log("IntroUIController: Remove registration for webview should close message");
		promotionWebView.WebViewShouldClose -= WebViewShouldClose;
		promotionWebView.Hide();

		if ((bool)BackButton) {
			BackButton.OnReturn -= DismissOtherApps;
		}
	}
	
	
	/// <summary>
	/// Content length is recomputed before the collider bounds are fixed, so both reflect the
	/// sprites LoadOtherAppsView added. The apps layer is shown and the loading layer hidden.
	/// </summary>
	private void DisplayOtherApps()
	{
		var scrollviewitem = this.Scrollview.GetComponent<tk2dUIItem>();
		SetScrollviewContentSize(this.Scrollview);
		TK2dUIItemBoundsHelper.FixColliderBounds(scrollviewitem);
		
		this.OtherAppsViewAppsLayer.gameObject.SetActive(true);
		this.OtherAppsViewLoadingLayer.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Measures the renderers under the content container along the scroll axis. Encapsulating the
	/// origin measures from zero even when all the content lies below it. For example, content
	/// spanning y -3000 to -100 gives a length of 3000.
	/// </summary>
	private void SetScrollviewContentSize(tk2dUIScrollableArea scrollview)
	{
		Bounds contentBounds = TK2dUIItemBoundsHelper.GetRendererBoundsInChildren(scrollview.contentContainer.transform, scrollview.contentContainer.transform);
		contentBounds.Encapsulate(Vector3.zero);
		float length;
		if (scrollview.scrollAxes == tk2dUIScrollableArea.Axes.XAxis)
		{
			length = contentBounds.size.x;
		}
		else
		{
			length = contentBounds.size.y;
		}
		scrollview.ContentLength = length;
	}
	
	private void DisplayLoadingIndicator()
	{
		this.OtherAppsViewAppsLayer.gameObject.SetActive(false);
		this.OtherAppsViewLoadingLayer.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// The first call only stores the current UTC time. Later calls run action once more than
	/// timeSpan has passed and then restart the timer. The time is written with DateTime.ToString
	/// and read back with Convert.ToDateTime, both in the current culture.
	/// </summary>
	private void PersistentTimerTimedOut(System.TimeSpan timeSpan, System.Action action)
	{
		string lastTimeSaved = PlayerPrefs.GetString("LastConfigUpdate");
		if (string.IsNullOrEmpty(lastTimeSaved)) {
			PlayerPrefs.SetString("LastConfigUpdate", DateTime.UtcNow.ToString());
		} else {
			var time = System.Convert.ToDateTime(lastTimeSaved);
			// The action runs once more than timeSpan has passed since the saved time.
			if(DateTime.UtcNow.Subtract(time).CompareTo(timeSpan) > 0) {
				action();
				PlayerPrefs.SetString("LastConfigUpdate", DateTime.UtcNow.ToString());
			}
		}
	}
	
	/// <summary>
	/// The file name is the identifier with ':' and '/' removed, so "a:b/c" becomes "abc". A file
	/// older than timeSpan is deleted and null is returned. For a missing file,
	/// File.GetCreationTimeUtc returns a far-past time, so the file counts as expired and the
	/// delete is a no-op. Any exception while reading or decoding also returns null.
	/// </summary>
	private Texture2D CachedTextureWithIdentifier(string identifier, System.TimeSpan timeSpan)
	{
		string cachedImagesDirectory = Path.Combine(Application.temporaryCachePath, "OtherAppsCachedContent");
		Directory.CreateDirectory(cachedImagesDirectory);
		identifier = identifier.Replace(":", string.Empty).Replace("/", string.Empty);
		string cachedImagePath = Path.Combine(cachedImagesDirectory, identifier);
		Debug.Log(cachedImagePath);
		// A 1x1 placeholder that LoadImage resizes to the decoded image.
		Texture2D result = new Texture2D(1, 1);
		try {
			DateTime creationDate = File.GetCreationTimeUtc(cachedImagePath);
			if (DateTime.UtcNow.Subtract(creationDate).CompareTo(timeSpan) > 0) {
				File.Delete(cachedImagePath);
				return null;
			}
			result.LoadImage(File.ReadAllBytes(cachedImagePath));
			return result;
		}
		catch (Exception e) {
			return null;
		}
	}
	
	/// <summary>
	/// Uses the same name rule as CachedTextureWithIdentifier, so a later lookup finds the file.
	/// The texture is stored as a PNG re-encoding, not the downloaded bytes.
	/// </summary>
	private void CacheTextureWithIdentifier(string identifier, WWW download)
	{
		// A download that ended with an error is not cached, so it is fetched again next time.
		if (!string.IsNullOrEmpty(download.error)) {
			return;
		}
		string cachedImagesDirectory = Path.Combine(Application.temporaryCachePath, "OtherAppsCachedContent");
		Directory.CreateDirectory(cachedImagesDirectory);
		File.WriteAllBytes(Path.Combine(cachedImagesDirectory, identifier.Replace(":", string.Empty).Replace("/", string.Empty)), download.texture.EncodeToPNG());
	}
	
	/// <summary>
	/// Destroys the previous background sprite first, so only one exists under the button. The new
	/// sprite covers the whole texture, anchored at its full width and height, and is parented to
	/// the "background.anchor" child at local zero. Clamp wrapping keeps edge pixels from
	/// repeating.
	/// </summary>
	private void SetOtherAppsBackgroundSprite(Texture2D startscreenBackgroundTexure)
	{	
		if (otherAppsPreviewBackground != null) {
			Destroy(otherAppsPreviewBackground);
		}
		startscreenBackgroundTexure.wrapMode = TextureWrapMode.Clamp;
		GameObject newStartscreenBackground = tk2dBaseSprite.CreateFromTexture<tk2dSprite>(startscreenBackgroundTexure, tk2dSpriteCollectionSize.Default(), new Rect(0, 0, startscreenBackgroundTexure.width, startscreenBackgroundTexure.height), new Vector2(startscreenBackgroundTexure.width, startscreenBackgroundTexure.height));
		newStartscreenBackground.name = "background";
		
		newStartscreenBackground.transform.parent = this.otherAppsButton.transform.FindChild("background.anchor");

		newStartscreenBackground.transform.localPosition = new Vector3(0f, 0, 0f);

		Debug.Log("Before startscreenbackground.localScale: " + newStartscreenBackground.GetComponent<tk2dBaseSprite>().scale);
		newStartscreenBackground.GetComponent<tk2dBaseSprite>().scale = new Vector3(113f*BackgroundScale, 113f*BackgroundScale, 1f);
		Debug.Log("After startscreenbackground.localScale: " + newStartscreenBackground.GetComponent<tk2dBaseSprite>().scale);

		otherAppsPreviewBackground = newStartscreenBackground;
	}
	
	/// <summary>
	/// Parsed promotion config. It is filled in by LoadOtherAppsView and read by the button
	/// handlers it creates.
	/// </summary>
	private struct Config
	{
		public Startscreen startscreen;
		
		public Featured featured;
		
		public Category[] categories;
		
		public static Config DemoConfig() {
			Config config = new Config();
			config.startscreen.name = "Get more Apps";
			config.startscreen.iconURL = "http://promo.example/mp/iconApp.png";
			
			config.featured.app.name = "Ocean";
			config.featured.bannerURL = "http://promo.example/mp/banner.jpg";
			config.featured.app.iconURL = "http://promo.example/mp/iconApp.png";
			config.featured.trailerIconURL = "http://promo.example/mp/iconTrailer.png";
			
			Category category0 = new Category();
			category0.name = "Explore";
			category0.imageURL = "http://promo.example/mp/explore.png";
			
			List<App> apps0 = new List<App>();
			for (int i = 0; i < 8; i++) {
				App app = new App();
				app.iconURL = "http://promo.example/mp/iconApp.png";
				app.name = "Weather "+i;
				apps0.Add(app);
			}
			category0.apps = apps0.ToArray();
			
			Category category1 = new Category();
			category1.name = "Create";
			category1.imageURL = "http://promo.example/mp/create.png";
			App app1 = new App();
			app1.iconURL = "http://promo.example/mp/iconApp.png";
			app1.name = "Wetter";
			category1.apps = new App[] { app1 };
			config.categories = new Category[] {
				
				category1, category0
			};
			
			return config;
		}
		
		/// <summary>
		/// Linear search that returns the first category with an equal name, or null. categories
		/// must be non-null for the foreach to run.
		/// </summary>
		public Nullable<Category> CategoryWithName(string name) {
			foreach (Category category in this.categories) {
				if (category.name == name)
				{
					return category;
				}
			}
			return null;
		}
	}
	
	private struct Startscreen
	{
		public string name;
		public string iconURL;
		public string backgroundURL;
	}
	
	private struct Featured
	{
		public string trailerURL;
		public string trailerIconURL;
		public string bannerURL;
		public App app;
	}
	
	private struct Category
	{
		public string name;
		public string imageURL;
		public App[] apps;
	}
	
	private struct App
	{
		/// <summary>
		/// Opened by the app's button once the parents riddle is solved.
		/// </summary>
		public string appStoreURL;
		public string iconURL;
		public string name;
	}

	// Cross promotion stuff
	IEnumerator LoadOtherAppsView()
	{
		// Seeds and checks the 24-hour reset, then reads the config from disk or downloads it.
		// With no text, it restarts itself up to three times. Otherwise it parses the JSON into
		// Config, fetches each image in turn, builds the header, featured buttons and category
		// shelves under OtherAppsScrollviewContent, and marks the view loaded.
		var configFilePath = Path.Combine(Application.persistentDataPath, "config.txt");
		
		// Only on the first run with this key is LastConfigUpdate seeded 14 days back, so the 24
		// hour timer below fires at once: the cache is cleared once and the time rewritten as now.
		if (!PlayerPrefs.HasKey("UsesLocalizedCrossPromoPreviews")) {
			PlayerPrefs.SetString("LastConfigUpdate", DateTime.UtcNow.AddDays(-14).ToString());
			PlayerPrefs.SetString("UsesLocalizedCrossPromoPreviews", true.ToString());
		}
		// When the timer fires, it deletes the config file and the whole image cache directory.
		// CreateDirectory first makes sure the recursive delete has a directory to remove, and any
		// error is ignored.
		PersistentTimerTimedOut(System.TimeSpan.FromHours(24), ()=> {
			try {
				File.Delete(configFilePath);
				Directory.CreateDirectory(System.IO.Path.Combine(Application.temporaryCachePath, "OtherAppsCachedContent"));
				Directory.Delete(System.IO.Path.Combine(Application.temporaryCachePath, "OtherAppsCachedContent"), true);
			} catch(Exception e) { /* Ignore errors */ }
		});
		string text = null;
		WWW configDownload = null;
		// Any failure to read the cached file, such as a missing file after a reset, falls through
		// to a download.
		try {
			print("read cache conf");
			text = File.ReadAllText(configFilePath);
		} catch (Exception e) {
			print("download conf");
			configDownload = new WWW("https://promo.example/hd/ad.json");
		}
		// Only an error-free download is written to disk, so a failed one is retried on the next
		// load instead of being cached.
		if (configDownload != null) {
			yield return configDownload;
			if (string.IsNullOrEmpty(configDownload.error))
			{
				text = configDownload.text;
				
				print("write conf...");
				File.WriteAllText(configFilePath, text);
				print("OK");
			}
		}
		// A failed or empty config starts a fresh coroutine, at most three times through
		// retryCount, and this instance ends.
		if (string.IsNullOrEmpty(text)) {
			if (retryCount < 3) {
				retryCount += 1;
				print("retry");
				StartCoroutine(LoadOtherAppsView());
			}
			yield break;
		}
		
		print("Conf...");
		
		// "startscreen" (name, icon) and "featured" (banner, trailerLink, trailerIcon,
		// appStoreLink, icon, name) are indexed directly. A missing key throws and ends the
		// coroutine, leaving otherAppsViewLoaded false. "title", "background" and "categories" are
		// optional.
		var conf = Json.Deserialize(text) as Dictionary<string, object>;
		
		var startscreen = conf["startscreen"] as Dictionary<string, object>;
		var startscreenValue = new Startscreen();
		startscreenValue.name = startscreen["name"] as string;
		
		if (startscreen.ContainsKey("title")) {
			startscreenTitles = startscreen["title"] as Dictionary<string, object>;
		}
		
		startscreenValue.iconURL = startscreen["icon"] as string;
		
		if (startscreen.ContainsKey("background")){
			startscreenBackgroundURLs = startscreen["background"] as Dictionary<string, object>;
		}
		// With no "background" entry, the URLs stay null and this yields an empty string, which
		// the check below skips.
		startscreenValue.backgroundURL = LocalizedBackgroundURLFromURLs(startscreenBackgroundURLs);
		
		var featured = conf["featured"] as Dictionary<string, object>;
		var featuredValue = new Featured();
		featuredValue.bannerURL = featured["banner"] as string;
		featuredValue.trailerURL = featured["trailerLink"] as string;
		featuredValue.trailerIconURL = featured["trailerIcon"] as string;
		featuredValue.app.appStoreURL = featured["appStoreLink"] as string;
		featuredValue.app.iconURL = featured["icon"] as string;
		featuredValue.app.name = featured["name"] as string;
		
		var categoriesValues = new List<Category>();
		if (conf.ContainsKey("categories")) {
			var categories = conf["categories"] as List<object>;
			foreach (object category in categories) {
				var categoryObject = category as Dictionary<string, object>;
				var categoryValue = new Category();
				// Each category needs "category", "imageURL" and "apps", and each app needs
				// "name", "icon" and "appStoreLink".
				categoryValue.name = categoryObject["category"] as string;
				categoryValue.imageURL = categoryObject["imageURL"] as string;
				
				var appsValues = new List<App>();
				var apps = categoryObject["apps"] as List<object>;
				foreach (object anApp in apps) {
					var anAppObject = anApp as Dictionary<string, object>;
					var appValue = new App();
					appValue.name = anAppObject["name"] as string;
					appValue.iconURL = anAppObject["icon"] as string;
					appValue.appStoreURL = anAppObject["appStoreLink"] as string;
					appsValues.Add(appValue);
				}
				categoryValue.apps = appsValues.ToArray();
				categoriesValues.Add(categoryValue);
			}
		}
		
		Config configStruct = new Config();
		configStruct.startscreen = startscreenValue;
		configStruct.featured = featuredValue;
		configStruct.categories = categoriesValues.ToArray();
		
		print("OK");
		
		// Every image follows the same pattern. A cached copy younger than 24 hours is used, and
		// otherwise the image is downloaded and, when it came without an error, written to the
		// cache before use. The images are fetched one after another, never in parallel.
		// A config without a background leaves the preview without one, as
		// SetLocalizedOtherAppsBackground does.
		if (!string.IsNullOrEmpty(configStruct.startscreen.backgroundURL))
		{
			Texture2D startscreenBackgroundTexure = CachedTextureWithIdentifier(configStruct.startscreen.backgroundURL, System.TimeSpan.FromHours(24));
			if (startscreenBackgroundTexure == null)
			{
				print("download startscreen background");
				WWW startscreenBackgroundDownload = new WWW(configStruct.startscreen.backgroundURL);
				yield return startscreenBackgroundDownload;
			
				print("write startscreen background...");
				CacheTextureWithIdentifier(configStruct.startscreen.backgroundURL, startscreenBackgroundDownload);
				print("OK");
			
				startscreenBackgroundTexure = startscreenBackgroundDownload.texture;
			}
		
			SetOtherAppsBackgroundSprite(startscreenBackgroundTexure);
		}
		this.OtherAppsDownloadFinished.Invoke();
		
		
		Texture2D featuredBannerTexure = CachedTextureWithIdentifier(configStruct.featured.bannerURL, System.TimeSpan.FromHours(24));
		if (featuredBannerTexure == null)
		{
			WWW featuredBannerDownload = new WWW(configStruct.featured.bannerURL);
			yield return featuredBannerDownload;
			
			CacheTextureWithIdentifier(configStruct.featured.bannerURL, featuredBannerDownload);
			featuredBannerTexure = featuredBannerDownload.texture;
		}
		
		Texture2D featuredAppIconTexure = CachedTextureWithIdentifier(configStruct.featured.app.iconURL, System.TimeSpan.FromHours(24));
		if (featuredAppIconTexure == null)
		{
			WWW featuredAppIconDownload = new WWW(configStruct.featured.app.iconURL);
			yield return featuredAppIconDownload;
			
			CacheTextureWithIdentifier(configStruct.featured.app.iconURL, featuredAppIconDownload);
			featuredAppIconTexure = featuredAppIconDownload.texture;
		}
		
		Texture2D featuredAppTrailerIconTexure = CachedTextureWithIdentifier(configStruct.featured.trailerIconURL, System.TimeSpan.FromHours(24));
		if (featuredAppTrailerIconTexure == null)
		{
			WWW featuredAppTrailerIconDownload = new WWW(configStruct.featured.trailerIconURL);
			yield return featuredAppTrailerIconDownload;
			
			CacheTextureWithIdentifier(configStruct.featured.trailerIconURL, featuredAppTrailerIconDownload);
			featuredAppTrailerIconTexure = featuredAppTrailerIconDownload.texture;
		}
		
		// Keyed by category name and app name. Dictionary.Add throws on a repeated key, so two
		// categories with the same name, or two apps with the same name in any categories, end the
		// coroutine before the view is built.
		Dictionary<string, Texture2D> categoryIconTexures = new Dictionary<string, Texture2D>();
		Dictionary<string, Texture2D> appIconTexures = new Dictionary<string, Texture2D>();
		
		foreach(Category category in configStruct.categories) {
			Texture2D categoryImageTexure = CachedTextureWithIdentifier(category.imageURL, System.TimeSpan.FromHours(24));
			if (categoryImageTexure == null)
			{
				WWW categoryImageDownload = new WWW(category.imageURL);
				yield return categoryImageDownload;
				
				CacheTextureWithIdentifier(category.imageURL, categoryImageDownload);
				categoryImageTexure = categoryImageDownload.texture;
			}
			
			categoryIconTexures.Add(category.name, categoryImageTexure);
			
			foreach (App app in category.apps)
			{
				Texture2D appIconTextuere = CachedTextureWithIdentifier(app.iconURL, System.TimeSpan.FromHours(24));
				if (appIconTextuere == null)
				{
					WWW appIconDownload = new WWW(app.iconURL);
					yield return appIconDownload;
					
					CacheTextureWithIdentifier(app.iconURL, appIconDownload);
					appIconTextuere = appIconDownload.texture;
				}
				
				appIconTexures.Add(app.name, appIconTextuere);
			}
		}
		
		// The banner is anchored at its bottom centre and placed at a fixed spot in the content at
		// scale 95.
		GameObject headerGameObject = tk2dBaseSprite.CreateFromTexture<tk2dSprite>(featuredBannerTexure, tk2dSpriteCollectionSize.Default(), new Rect(0, 0, featuredBannerTexure.width, featuredBannerTexure.height), new Vector2(0.5f*featuredBannerTexure.width, 0));
		headerGameObject.name = "Header";
		headerGameObject.transform.parent = this.OtherAppsScrollviewContent;
		headerGameObject.transform.localPosition = new Vector3(12.5f, -175f, -10f);
		headerGameObject.GetComponent<tk2dBaseSprite>().scale = new Vector3(95f, 95f, 1f);
		
		// The featured icon is anchored at its left middle at x -859.178. The trailer icon below
		// mirrors it, anchored at its right middle at x +859.178 on the same row.
		GameObject primaryAppGameObject = tk2dBaseSprite.CreateFromTexture<tk2dSprite>(featuredAppIconTexure, tk2dSpriteCollectionSize.Default(), new Rect(0, 0, featuredAppIconTexure.width, featuredAppIconTexure.height), new Vector2(0, 0.5f*featuredAppIconTexure.height));
		primaryAppGameObject.name = "PrimaryAppIcon";
		primaryAppGameObject.transform.parent = this.OtherAppsScrollviewContent;
		primaryAppGameObject.transform.localPosition = new Vector3(-859.178f, -1070, -20f);
		primaryAppGameObject.GetComponent<tk2dBaseSprite>().scale = new Vector3(95f, 95f, 1f);
		primaryAppGameObject.GetComponent<tk2dBaseSprite>().CreateSimpleBoxCollider();
		// The handlers capture configStruct, so they open the links parsed in this run.
		primaryAppGameObject.AddComponent<tk2dBetterButton>().ButtonUpInsideEvent += delegate(tk2dBetterButton source) {
			PerformIfParent(()=> {
				Analytics.LogEvent("Opened promoted App in AppStore", false);
				Application.OpenURL(configStruct.featured.app.appStoreURL);
			});
		};
		
		GameObject primaryAppTrailerGameObject = tk2dBaseSprite.CreateFromTexture<tk2dSprite>(featuredAppTrailerIconTexure, tk2dSpriteCollectionSize.Default(), new Rect(0, 0, featuredAppTrailerIconTexure.width, featuredAppTrailerIconTexure.height), new Vector2(featuredAppTrailerIconTexure.width, 0.5f*featuredAppTrailerIconTexure.height));
		primaryAppTrailerGameObject.name = "PrimaryAppTrailerIcon";
		primaryAppTrailerGameObject.transform.parent = this.OtherAppsScrollviewContent;
		primaryAppTrailerGameObject.transform.localPosition = new Vector3(859.178f, -1070, -20f);
		primaryAppTrailerGameObject.GetComponent<tk2dBaseSprite>().scale = new Vector3(120f, 120f, 1f);
		primaryAppTrailerGameObject.GetComponent<tk2dBaseSprite>().CreateSimpleBoxCollider();
		primaryAppTrailerGameObject.AddComponent<tk2dBetterButton>().ButtonUpInsideEvent += delegate(tk2dBetterButton source) {
			PerformIfParent(()=> {
				Analytics.LogEvent("Tapped promoted trailer", false);
				Application.OpenURL(configStruct.featured.trailerURL);
			});
		};
		
		// The existing download button opens the same featured store link, also behind the riddle.
		this.downloadButton.ButtonUpInsideEvent += delegate(tk2dBetterButton source) {
			PerformIfParent(()=> {
				Analytics.LogEvent("Opened promoted App in AppStore", false);
				Application.OpenURL(configStruct.featured.app.appStoreURL);
			});
		};

		// Lays out the categories one below another. The placeholder height of -200 cancels the
		// +200 gap, so the first category lands at exactly -2000. If that category's renderers
		// then measure 900 tall, the second lands at -2000 - (900 + 200) = -3100.
		GameObject lastCategoryGameObject = null;
		foreach(KeyValuePair<string, Texture2D> keyValuePair in categoryIconTexures)
		{
			Bounds contentBounds = new Bounds();
			Vector3 oldSize = contentBounds.size;
			oldSize.y = -200;
			contentBounds.size = oldSize;
			if (lastCategoryGameObject != null) {
				contentBounds = TK2dUIItemBoundsHelper.GetRendererBoundsInChildren(lastCategoryGameObject.transform, lastCategoryGameObject.transform);
			}
			
			GameObject categoryImageGameObject = tk2dBaseSprite.CreateFromTexture<tk2dSprite>(keyValuePair.Value, tk2dSpriteCollectionSize.Default(), new Rect(0, 0, keyValuePair.Value.width, keyValuePair.Value.height), new Vector2(0, 0.5f*keyValuePair.Value.height));
			categoryImageGameObject.name = keyValuePair.Key;
			categoryImageGameObject.transform.parent = this.OtherAppsScrollviewContent;
			// The previous category's height plus 200 is subtracted from its y (-2000 for the
			// first), to leave a gap under it. The z of -0.1 draws the image in front of the content.
			categoryImageGameObject.transform.localPosition = new Vector3(-1000f, (lastCategoryGameObject != null ? lastCategoryGameObject.transform.localPosition.y : -2000f) - (contentBounds.size.y + 200), -0.1f);
			categoryImageGameObject.GetComponent<tk2dBaseSprite>().scale = new Vector3(120f, 120f, 1f);
			
			// The key came from configStruct.categories, so the lookup finds a category and .Value
			// holds it.
			var currentCategory = configStruct.CategoryWithName(keyValuePair.Key);
			int appCounter = 0;
			Transform currentShelfGameObject = null;
			
			foreach (App app in currentCategory.Value.apps.ToArray())
			{
				// Measured on every pass, so shelves already added under this category count
				// toward its height and each new shelf goes below the previous one.
				Bounds contentBounds0 = TK2dUIItemBoundsHelper.GetRendererBoundsInChildren(categoryImageGameObject.transform, categoryImageGameObject.transform);
				// A new shelf starts at app 0, 5, 10 and so on, giving five apps per shelf at y
				// -550 minus the category's current height.
				if ((appCounter%5) == 0)
				{
					GameObject adAppShelfTemplate = Resources.Load<GameObject>("shelf.sprite");
					adAppShelfTemplate = Instantiate(adAppShelfTemplate, Vector3.zero, Quaternion.identity) as GameObject;
					adAppShelfTemplate.transform.parent = categoryImageGameObject.transform;
					adAppShelfTemplate.transform.localPosition = new Vector3(1000, -550 - (contentBounds0.size.y), 0f);
					currentShelfGameObject = adAppShelfTemplate.transform;
				}
				
				// The five slots are 375 apart: counters 0 to 4 give x -750, -375, 0, 375 and 750,
				// and counter 5 wraps to -750 on the next shelf.
				int x = -750 + (appCounter%5) * 375;
				GameObject adAppTemplate = Resources.Load<GameObject>("app.template");
				adAppTemplate = Instantiate(adAppTemplate, Vector3.zero, Quaternion.identity) as GameObject;
				adAppTemplate.transform.parent = currentShelfGameObject;
				adAppTemplate.transform.localPosition = new Vector3(x, 222, 0);
				adAppTemplate.GetComponentInChildren<TextMesh>().text = app.name;
				// The icon is anchored at its centre and placed on the template's "icon.anchor"
				// child, slightly in front at z -0.1.
				GameObject appIconGameObject = tk2dBaseSprite.CreateFromTexture<tk2dSprite>(appIconTexures[app.name], tk2dSpriteCollectionSize.Default(), new Rect(0, 0, appIconTexures[app.name].width, appIconTexures[app.name].height), new Vector2(0.5f*appIconTexures[app.name].width, 0.5f*appIconTexures[app.name].height));
				appIconGameObject.name = "icon";
				appIconGameObject.transform.parent = adAppTemplate.transform.FindChild("icon.anchor");

				appIconGameObject.transform.localPosition = new Vector3(0f, 0f, -0.1f);
				appIconGameObject.GetComponent<tk2dBaseSprite>().scale = new Vector3(120f, 120f, 1f);
				
				// Empty sprite names are set for the button's down, pressed and up states. The
				// collider comes from the template's own sprite.
				tk2dBetterButton header = adAppTemplate.AddComponent<tk2dBetterButton>();
				header.buttonDownSprite = string.Empty;
				header.buttonPressedSprite = string.Empty;
				header.buttonUpSprite = string.Empty;
				adAppTemplate.GetComponent<tk2dBaseSprite>().CreateSimpleBoxCollider();
				// A per-iteration copy, so each handler opens the link of its own app.
				App promotedApp = app;
				header.ButtonUpInsideEvent += delegate(tk2dBetterButton source) {
					PerformIfParent(()=> {
						Analytics.LogEvent("Opened promoted App in AppStore (" + promotedApp.name + ")", false);
						Application.OpenURL(promotedApp.appStoreURL);
					});
				};
				
				appCounter++;
			}
			
			lastCategoryGameObject = categoryImageGameObject;
		}
		
		otherAppsViewLoaded = true;
	}
	
	public void ShowPrimaryAppTrailer()
	{
	}
	
	public void ShowPrimaryAppInAppStore()
	{
	}

	/// <summary>
	/// Checks the width/height ratio against three bands of ±0.1. Near 1.5 or 16/9 is a phone; near
	/// 4/3, or anything else, is not. For example, 1136x640 gives 1.775, inside the 16/9 band, so
	/// true. 2048x1536 gives 1.333, so false. A portrait screen, with a ratio below 1, matches no
	/// band and gives false.
	/// </summary>
	private bool IsPhone
	{
		get 
		{
			bool result = false;
			float screenRatio = (float)Screen.width/(float)Screen.height;
			if (Mathf.Abs(screenRatio - 1.5f) < 0.1f)
			{
				result = true;     //Retina phone
			}
			else if (Mathf.Abs(screenRatio - 4f/3f) < 0.1f)
			{
				result = false;    //Retina tablet, tablet
			}
			else if (Mathf.Abs(screenRatio - 16f/9f) < 0.1f)
			{
				result = true;     //iPhone5
			}
			return result;
		}
	}
}
