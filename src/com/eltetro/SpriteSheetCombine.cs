/*
 * Index from sprite name to the tk2dSpriteCollectionData that holds it, built by adding
 * collections one at a time. init must be called before Add because it creates the dictionary, and
 * calling it again empties the index.
 */
using System.Collections.Generic;

namespace com.eltetro
{
	public class SpriteSheetCombine 
	{
	    private Dictionary<string,tk2dSpriteCollectionData> baseList;
		
	    
	    public SpriteSheetCombine()
	    {
	    }
		
		public void init(){
			baseList = new Dictionary<string,tk2dSpriteCollectionData>();	
		}
		
	    public void Add(tk2dSpriteCollectionData newsheet)
	    {
	        tk2dSpriteDefinition[] defList = newsheet.spriteDefinitions;
	        foreach(tk2dSpriteDefinition def in defList )
	        {
	            // Dictionary.Add throws ArgumentException on a name already present, so a sprite
	            // name may appear only once across every added collection.
	            baseList.Add(def.name,newsheet);
	        }
			
	    }
	    
	    
	    public tk2dSpriteCollectionData GetSpriteCollection(string name)
	    {
	        if( baseList.ContainsKey(name) )
	        {
	            return baseList[name]; 
	        }
	        // An unknown name gives null instead of throwing.
	        return null;
	    }

    	public Dictionary<string,tk2dSpriteCollectionData> dictionary 
		{
	        get { return baseList; }	
	    }
	}
}
