using System;
using UniLinq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An object that provides Locale with the information it needs to determine what languages you localize to and what to do if the system language isn't translated.
/// </summary>
public abstract class LocaleDataSource {
	/// <summary>
	/// The languages this game translates into.
	/// </summary>
	public abstract IEnumerable<SystemLanguage> LocalizedLanguages {
		get;
	}
	
	/// <summary>
	/// Locale calls this to determine what language to switch to when a system language isn't translated.
	/// </summary>
	/// <returns>A language that is localized for.</returns>
	/// <param name="language">Language.</param>
	public virtual SystemLanguage FallbackLanguageForLanguage(SystemLanguage language) {
		// Must return a language listed in LocalizedLanguages, since CurrentLanguage uses the
		// result without checking it again.
		return SystemLanguage.English;
	}
}

/// <summary>
/// A LocaleDataSource that is used if you don't provide one. It localizes to English unless other languages are given; Traditional Chinese falls back to Simplified Chinese and every other language falls back to English.
/// </summary>
public class DefaultLocaleDataSource : LocaleDataSource {
	public DefaultLocaleDataSource() {
		Languages = new [] { SystemLanguage.English };
	}

	public DefaultLocaleDataSource(IEnumerable<SystemLanguage> languages) {
		Languages = languages;
	}

	public IEnumerable<SystemLanguage> Languages {
		get;
		set;
	}

	public override IEnumerable<SystemLanguage> LocalizedLanguages {
		get {
			return Languages;
		}
	}

	public override SystemLanguage FallbackLanguageForLanguage (SystemLanguage language)
	{
		if (language == SystemLanguage.ChineseTraditional) {
			return SystemLanguage.ChineseSimplified;
		}
		return SystemLanguage.English;
	}
}

public static class SystemLanguageExtentions {
	public static string LanguageCode(this SystemLanguage @this) {
		switch (@this) {
		// "base" marks content that is not language-specific; see PreferredLanguage.
		case SystemLanguage.Unknown:   return "base";
		case SystemLanguage.English:   return "en";
		case SystemLanguage.German:    return "de";
		case SystemLanguage.French:    return "fr";
		case SystemLanguage.ChineseTraditional: return "zh-Hant";
		case SystemLanguage.ChineseSimplified:  return "zh-Hans";
		case SystemLanguage.Russian:   return "ru";
		case SystemLanguage.Spanish:   return "es";
		case SystemLanguage.Japanese:  return "jp";
		// Languages without a code give an empty string, which Language() maps back to null.
		default:                       return string.Empty;
		}
	}
}

public static class StringLanguageExtentions {
	public static SystemLanguage? Language(this string @this) {
		switch (@this) {
		case "base":    return SystemLanguage.Unknown;
		case "en":      return SystemLanguage.English;
		case "de":      return SystemLanguage.German;
		case "fr":      return SystemLanguage.French;
		case "ru":      return SystemLanguage.Russian;
		case "es":      return SystemLanguage.Spanish;
		case "jp":      return SystemLanguage.Japanese;
		case "zh-Hant": return SystemLanguage.ChineseTraditional;
		case "zh-Hans": return SystemLanguage.ChineseSimplified;
		}

		// Unreachable for "en", which the switch above already handles; every other unmatched
		// string returns null.
		if (@this == "en") {
			return SystemLanguage.English;
		} else {
			return null;
		}
	}
}

/// <summary>
/// Utilty for managing which language an app runs in.
/// </summary>
public static class Locale {
	/// <summary>
	/// The name of the string that indicates the current language.
	/// </summary>
	public const string OverridenLanguageStorageKey = "OverridenLanguageStorageKey";

	/// <summary>
	/// Used to customize some aspects of locale: what languages you have translated to (and therefore what language to display for a given user), what the fallback languages for the language rules are.
	/// </summary>
	public static LocaleDataSource dataSource;
	
	/// <summary>
	/// Starts true so the first read computes the language; SetDirty sets it again to force a
	/// recompute.
	/// </summary>
	static bool Dirty            = true;
	static SystemLanguage LastLanguage;
	
	/// <summary>
	/// Fires whenever the language is changed.
	/// </summary>
	public static event Action LocaleChanged = (() => {});

	/// <summary>
	/// Order: stored override, else system language; then map to the data source's fallback if not
	/// localized. The result is cached until SetDirty.
	/// </summary>
	public static SystemLanguage CurrentLanguage {
		get {
			SystemLanguage Language = LastLanguage;
			if (Dirty) {
				Dirty     = false;

				Language  = UnityEngine.Application.systemLanguage;					// defaults to system language

				// The default is the system language name, so with no stored override the parse
				// yields the system language.
				var code  = PlayerPrefs.GetString(OverridenLanguageStorageKey, UnityEngine.Application.systemLanguage.ToString());
				try {
					Language = (SystemLanguage) Enum.Parse(typeof(SystemLanguage), code, true);
					// An override equal to the system language is removed, so OverrideLanguage
					// then reports null.
					if (Language == UnityEngine.Application.systemLanguage) {			// delete redundant language information we don't need to store
						PlayerPrefs.DeleteKey(OverridenLanguageStorageKey);
					}
				} catch(Exception e) {
					// An unparsable stored string is logged and ignored but not deleted, so it
					// will be logged again on each recompute.
					Debug.LogException(e);
					Language = UnityEngine.Application.systemLanguage;
				}

				if (dataSource == null) {
					dataSource = new DefaultLocaleDataSource();
				}

				// Example: system Traditional Chinese with only English localized resolves to
				// Simplified Chinese under the default source, even though that is also not
				// localized.
				if (!dataSource.LocalizedLanguages.Any(l => l == Language)) {
					Language = dataSource.FallbackLanguageForLanguage(Language);
				}

				LastLanguage = Language;
			}
			return Language;
		}
	}

	/// <summary>
	/// Marks the current language as dirty.
	/// </summary>
	public static void SetDirty() {
		Dirty = true;
		// Listeners run after Dirty is set, so reading CurrentLanguage inside a handler gets the
		// new value.
		LocaleChanged();
	}

	/// <summary>
	/// Returns the language the user has preferred by overriding the current language, or nil if they haven't overriden a language.
	/// </summary>
	/// <value>The overrideen language.</value>
	public static SystemLanguage? OverrideLanguage {
		get {
			var overridenString = PlayerPrefs.GetString(OverridenLanguageStorageKey, null);
			if (string.IsNullOrEmpty(overridenString)) return null;

			SystemLanguage overrideLanguage;
			try {
				overrideLanguage = (SystemLanguage) Enum.Parse(typeof(SystemLanguage), overridenString, true);
				return overrideLanguage;
			} catch(Exception e) {
				Debug.LogException(e);
				return null;
			}
		}
	}

	/// <summary>
	/// Returns the best language from the list of given languages based on the current language. Useful for serving different language content from Assets or UI.
	/// </summary>
	/// <returns>The language.</returns>
	/// <param name="languages">Languages.</param>
	/// <param name="allowAllLanguages">Skips translation rules when true. Don't use this for translation lookups, but only, for example, asset and font lookups.</param>
	public static SystemLanguage PreferredLanguage(IEnumerable<SystemLanguage> languages, bool allowAllLanguages = false) {
		// Count() enumerates the sequence; a lazy sequence is enumerated again by the loops below.
		if (languages.Count() == 0) {
			throw new ArgumentException("languages");
		}

		var CurrentLanguage = Locale.CurrentLanguage; // implicitly use CurrentLanguage for default arg
		// This branch judges by the system language alone, ignoring the stored override.
		if (allowAllLanguages) {
			CurrentLanguage = UnityEngine.Application.systemLanguage;
			if (!languages.Contains(CurrentLanguage)) {
				var theDataSource = dataSource;

				if (theDataSource == null) {
					// Only used for its fallback rule; the given languages do not affect that
					// result.
					theDataSource = new DefaultLocaleDataSource(languages);
				}

				CurrentLanguage = theDataSource.FallbackLanguageForLanguage(CurrentLanguage);
			}
		}

		foreach (var testLanguage in languages) {
			if (testLanguage == CurrentLanguage) {
				return testLanguage;
			}
		}

		foreach (var testLanguage in languages) {
			// Picks a language that is its own fallback, for example English under the default
			// source. Throws NullReferenceException if dataSource is still null, which happens
			// when CurrentLanguage has never been read.
			if (testLanguage == dataSource.FallbackLanguageForLanguage(testLanguage)) {
				return testLanguage;
			}
		}

		foreach (var testLanguage in languages) {
			if (testLanguage == SystemLanguage.Unknown) { // the fallback to "base" content (content that isn't language specific)
				return testLanguage;
			}
		}

		return languages.First(); // just pick one
	}
}
