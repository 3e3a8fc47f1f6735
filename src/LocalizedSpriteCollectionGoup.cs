/*
 * Unity ScriptableObject asset that stores a serialized list of localized collections.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizedSpriteCollectionGoup  : ScriptableObject {
	
	private const string assetName = "LocalizationData";
	private const string assetExtension = ".asset";
	public List<LocalizedCollection> LocalizedCollections;


}
