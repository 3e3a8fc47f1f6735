// Stand-in for 2D Toolkit (not the plug-in): sprite collections and sprite definitions. The art is blank: a collection
// loaded with Resources.Load is an empty placeholder whose definitions are made on demand, one for
// any name asked, DefaultSpriteSize units big and centred on the sprite's origin.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	// Local bounds of the sprite mesh before the sprite's own scale (x, y in units; z is 0).
	public Bounds bounds;

	public tk2dSpriteDefinition()
	{
		name = "";
		bounds = new Bounds(Vector3.zero, tk2dSpriteCollectionData.DefaultSpriteSize);
	}
}

public class tk2dSpriteCollectionData : UnityEngine.Object
{
	// Size given to a definition made on demand.
	public static readonly Vector3 DefaultSpriteSize = new Vector3(1f, 1f, 0f);

	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public tk2dSpriteCollectionData()
	{
	}

	// The id of the named sprite; a definition of the default size is added when the name is new.
	public int GetSpriteIdByName(string name)
	{
		if (name == null)
		{
			name = "";
		}
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
			{
				return i;
			}
		}
		tk2dSpriteDefinition def = new tk2dSpriteDefinition();
		def.name = name;
		return AddDefinition(def);
	}

	// The definition with this id; ids past the end get unnamed default definitions.
	internal tk2dSpriteDefinition DefinitionAt(int id)
	{
		if (id < 0)
		{
			id = 0;
		}
		while (spriteDefinitions.Length <= id)
		{
			AddDefinition(new tk2dSpriteDefinition());
		}
		if (spriteDefinitions[id] == null)
		{
			spriteDefinitions[id] = new tk2dSpriteDefinition();
		}
		return spriteDefinitions[id];
	}

	internal int AddDefinition(tk2dSpriteDefinition def)
	{
		List<tk2dSpriteDefinition> list = new List<tk2dSpriteDefinition>(spriteDefinitions);
		list.Add(def);
		spriteDefinitions = list.ToArray();
		return list.Count - 1;
	}

	// The collection a sprite uses until it is given one.
	private static tk2dSpriteCollectionData blank;

	internal static tk2dSpriteCollectionData Blank
	{
		get
		{
			if (blank == null)
			{
				blank = new tk2dSpriteCollectionData();
				blank.name = "blank sprite collection";
			}
			return blank;
		}
	}
}

// How texture pixels map to world units for sprites made at run time.
public class tk2dSpriteCollectionSize
{
	public float pixelsPerMeter = 100f;

	// 100 pixels per unit.
	public static tk2dSpriteCollectionSize Default()
	{
		return new tk2dSpriteCollectionSize();
	}
}
