/*
 * Pairs a language with a tk2d sprite collection. The static helpers scan a list in order and
 * either report whether a language is present or return the first matching collection, with null
 * when none matches.
 */
using System.Collections.Generic;

[System.Serializable]
public class LocalizedCollection
{
	public UnityEngine.SystemLanguage Language;
	public tk2dSpriteCollectionData Collection;

	public static bool ListContainsLocalizationForLanguage(List<LocalizedCollection> list, UnityEngine.SystemLanguage language)
	{
		foreach (LocalizedCollection l in list) {
			if (l.Language == language) {
				return true;
			}
		}
		
		return false;
	}
	
	public static tk2dSpriteCollectionData CollectionForLanguage(List<LocalizedCollection> list, UnityEngine.SystemLanguage language)
	{
		foreach (LocalizedCollection l in list) {
			if (l.Language == language) {
				return l.Collection;
			}
		}
		
		return null;
	}
}
