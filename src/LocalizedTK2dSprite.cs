/*
 * Keeps the tk2dSprite showing its current sprite name from the collection for
 * Localization.DefaultLanguage, falling back to English when none is found. It refreshes on Start,
 * on each later enable and on every "LocalizationChangedNotification" while enabled, then lays out
 * a sibling LayoutToggleButton if one is present.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(tk2dSprite))]
public class LocalizedTK2dSprite : MonoBehaviour
{
	private tk2dSprite sprite;

	/// <summary>
	/// Start runs after the first OnEnable, so this flag keeps that first enable from applying the
	/// collection before Start does.
	/// </summary>
	private bool started;

    public List<LocalizedCollection> LocalizedCollections;

	public LocalizedSpriteCollectionGoup LocalizedCollectionsBundle;
	
	void Awake()
	{
		sprite = GetComponent<tk2dSprite>();
	}
	
	void Start ()
	{
		SetLocalizedSpriteCollection();
		started = true;
	}
	
	void OnEnable()
	{
		Notification.React("LocalizationChangedNotification", LanguageChanged);
		if (started)
		{
			SetLocalizedSpriteCollection();
		}
	}
	
	void OnDisable()
	{ 
		Notification.Ignore("LocalizationChangedNotification", LanguageChanged);
	}

	private void LanguageChanged()
	{
		SetLocalizedSpriteCollection();
	}
	
	private void SetLocalizedSpriteCollection()
	{
		tk2dSpriteCollectionData collection = null;
		// A bundle, when assigned, takes precedence over the LocalizedCollections list.
		if(LocalizedCollectionsBundle != null)
		{
			collection = LocalizedCollection.CollectionForLanguage(LocalizedCollectionsBundle.LocalizedCollections, Localization.DefaultLanguage);	
		}
		else
		{
			collection = LocalizedCollection.CollectionForLanguage(LocalizedCollections, Localization.DefaultLanguage);
		}

		if (collection!=null)
		{
			// The sprite name is kept, so each language collection needs a sprite with the same
			// name.
			sprite.SetSprite(collection, sprite.CurrentSprite.name);
		}
		else
		{
			tk2dSpriteCollectionData defaultCollection =null;
			if(LocalizedCollectionsBundle != null)
			{
				defaultCollection = LocalizedCollection.CollectionForLanguage(LocalizedCollectionsBundle.LocalizedCollections, SystemLanguage.English);
			}
			else
			{
				defaultCollection = LocalizedCollection.CollectionForLanguage(LocalizedCollections, SystemLanguage.English);
			}
			sprite.SetSprite(defaultCollection, sprite.CurrentSprite.name);
		}
        var itemCountView = GetComponent<LayoutToggleButton>();
        if (itemCountView != null)
        {
            itemCountView.Layout();
        }
	}

	public void Reload()
	{
		SetLocalizedSpriteCollection();
	}
}
