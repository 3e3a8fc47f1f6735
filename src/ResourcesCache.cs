/*
 * Caches Resources.Load results in a shared dictionary keyed by path, so later loads of the same
 * path return the stored object. A failed load is not cached, so it is tried again on the next
 * call. Clear and ClearShared empty the cache.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcesCache : MonoBehaviour {


	public static readonly ResourcesCache sharedInstance = new ResourcesCache();
	
	private Dictionary<string, Object> ressources = new Dictionary<string, Object>();
	
	

	
	public void AddObject(Object aObject, string identifier)
	{
		// Dictionary.Add throws if the identifier is already present.
		ressources.Add(identifier, aObject);
	}
	
	public Object ObjectWithIdentifier(string identifier)
	{
		if (ressources.ContainsKey(identifier))
		{
			return ressources[identifier];
		}
		else
		{
			return null;
		}
	}

	public static Object Load(string path) {
		return Load(path, typeof(GameObject));
	}
	
	public static Object Load(string path, System.Type type)
	{
		Object obj = sharedInstance.ObjectWithIdentifier(path);
		if(obj == null)
		{
			obj = Resources.Load(path, type);
			if (obj != null) {
				sharedInstance.AddObject(obj, path);
			}
		}
		return obj;
	}

	public void Clear()
	{
		this.ressources.Clear();
	}
	
	public static void ClearShared()
	{
		sharedInstance.Clear ();
	}
}
