/*
 * Keeps the app's chosen language in a ScriptableObject that is loaded once from Resources and
 * exposed through static properties. On first access, SharedInstance resolves the default language
 * from the asset settings, the device language and three PlayerPrefs keys. These keys record
 * whether the user overrode the language, which language was chosen, and the device language at
 * that time. Setting DefaultLanguage writes those keys and sends a change notification. Chinese
 * variants are merged by an extension method before every comparison.
 */
using UnityEngine;
using System.Collections.Generic;

public class Localization : ScriptableObject {
	
	#region Constants
	
	private const string assetName = "LocalizationData";
	
	private const string dataPath = "Resources/Settings";
	
	private const string assetExtension = ".asset";
	
	#endregion
	
	#region Static variables
	
	private static Localization sharedInstance;
	
	#endregion
	
	#region Properties
	
	private static Localization SharedInstance
	{
		get {
			if (sharedInstance == null) {
				// Falls back to a fresh instance with the field defaults when no asset is found
				// under Resources/Settings.
				sharedInstance = Resources.Load("Settings/" + assetName) as Localization;
				
				if (sharedInstance == null) {
					sharedInstance = ScriptableObject.CreateInstance<Localization>();
				}

				bool shouldOverrideSystemLanguage = false;
				// A missing or unparsable value leaves this false, so no override applies.
				bool.TryParse(PlayerPrefs.GetString("OverrideSystemLanguageKey"), out shouldOverrideSystemLanguage);

				try
				{
					// An override is dropped when the device language has changed since it was
					// saved. When the key is missing or unparsable, Enum.Parse throws
					// ArgumentException and the check is skipped.
					SystemLanguage baseLanguagethatWasOverriden = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), PlayerPrefs.GetString("OverridenBaseLanguageIndexKey"));
					
					if(baseLanguagethatWasOverriden != Application.systemLanguage.LanguageWithMergedChineseVariants())
					{
						shouldOverrideSystemLanguage = false;
						PlayerPrefs.DeleteKey("OverridenLanguageIndexKey");
						PlayerPrefs.DeleteKey("OverrideSystemLanguageKey");
						PlayerPrefs.DeleteKey("OverridenBaseLanguageIndexKey");
					}
				}
				catch(System.ArgumentException)
				{
				}
				
				// Example: a ChineseSimplified device with Chinese supported gets Chinese; a
				// German device without German supported gets English.
				if (sharedInstance.SystemLanguageAsDefault && !shouldOverrideSystemLanguage) {
					if (sharedInstance.supportedLanguages.Contains(Application.systemLanguage.LanguageWithMergedChineseVariants())) {
						sharedInstance.defaultLanguage = Application.systemLanguage.LanguageWithMergedChineseVariants();
					} else {
						sharedInstance.defaultLanguage = SystemLanguage.English;
					}
				} else if (shouldOverrideSystemLanguage) {
					// The first use of an override with no stored choice seeds it from the device
					// language, or from English when that is unsupported.
					if (!PlayerPrefs.HasKey("OverridenLanguageIndexKey")) {
						if (sharedInstance.supportedLanguages.Contains(Application.systemLanguage.LanguageWithMergedChineseVariants())) {
							PlayerPrefs.SetString("OverridenLanguageIndexKey", Application.systemLanguage.LanguageWithMergedChineseVariants().ToString());
						} else {
							PlayerPrefs.SetString("OverridenLanguageIndexKey", SystemLanguage.English.ToString());
						}
					}

					try
					{
						SystemLanguage previouslyChosenLanguage = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), PlayerPrefs.GetString("OverridenLanguageIndexKey"));
						
						if(sharedInstance.supportedLanguages.Contains(previouslyChosenLanguage))
						{
							sharedInstance.defaultLanguage = previouslyChosenLanguage;
						}
						else
						{
							sharedInstance.defaultLanguage = SystemLanguage.English;
							PlayerPrefs.SetString("OverridenLanguageIndexKey", SystemLanguage.English.ToString());
						}
					}
					catch(System.Exception)
					{
						sharedInstance.defaultLanguage = Application.systemLanguage.LanguageWithMergedChineseVariants();
						PlayerPrefs.DeleteKey("OverridenLanguageIndexKey");
						PlayerPrefs.DeleteKey("OverrideSystemLanguageKey");
						PlayerPrefs.DeleteKey("OverridenBaseLanguageIndexKey");
					}
				}
			}
			
			return sharedInstance;
		}
	}
	
	/// <summary>
	/// Gets or sets the language which will be used by default by the Localized component.
	/// </summary>
	public static SystemLanguage DefaultLanguage
	{
		get {
			return SharedInstance.defaultLanguage;
		}
		
		set {
			// An unsupported value is held as English in memory but stored as given; the next load
			// maps it back to English and rewrites the key.
			SharedInstance.defaultLanguage = SupportedLanguages.Contains(value) ? value : SystemLanguage.English;
			PlayerPrefs.SetString("OverrideSystemLanguageKey", bool.TrueString);
			PlayerPrefs.SetString("OverridenLanguageIndexKey", value.ToString());
			// Recording the device language lets the next load discard this override if the device
			// language has changed.
			PlayerPrefs.SetString("OverridenBaseLanguageIndexKey", Application.systemLanguage.LanguageWithMergedChineseVariants().ToString());
			PlayerPrefs.Save();
			Notification.Send("LocalizationChangedNotification");
		}
	}
	
	public static List<SystemLanguage> SupportedLanguages
	{
		get {
			return SharedInstance.supportedLanguages;
		}
	}
	
	#endregion
	
	#region Public variables
	
	/// <summary>
	/// A list of languages that will be supported.
	/// </summary>
	public List<SystemLanguage> supportedLanguages;
	
	/// <summary>
	/// Default language used by any implementing Localized classes.
	/// </summary>
	public SystemLanguage defaultLanguage = SystemLanguage.English;
	
	/// <summary>
	/// Determines whether the system language should be used as default or not.
	/// The DefaultLanguage is reset to system language every time the application is restarted.
	/// Note that if the system language is not found in the list of supported languages,
	/// then English is chosen.
	/// </summary>
	public bool SystemLanguageAsDefault = true;
	
	#endregion
}

public static class SystemLanguageChineseExtentions {
	public static SystemLanguage LanguageWithMergedChineseVariants(this SystemLanguage systemLanguage)
	{
		// ChineseSimplified becomes Chinese, ChineseTraditional becomes English, and every other
		// value passes through unchanged.
		return systemLanguage == SystemLanguage.ChineseSimplified
			? SystemLanguage.Chinese
				: (systemLanguage == SystemLanguage.ChineseTraditional ? SystemLanguage.English : systemLanguage);
	}
}
