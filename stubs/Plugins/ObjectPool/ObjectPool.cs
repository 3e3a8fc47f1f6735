// Stand-in for the ObjectPool script: keeps recycled copies of a prefab inactive and hands them out again instead of making new ones.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CreatePool opens a pool for a prefab. Spawn takes an inactive recycled copy from the prefab's
/// pool (or makes one with Object.Instantiate), places and activates it; without a pool it just
/// makes a copy. Recycle deactivates a spawned copy, detaches it and keeps it for reuse; an object
/// that no pool spawned is destroyed. Count tells how many recycled copies wait in a pool.
/// Copies destroyed while out of the pool (with a parent, say) are forgotten.
/// </summary>
public static class ObjectPool
{
	private static readonly Dictionary<Component, List<Component>> pools = new Dictionary<Component, List<Component>>(ReferenceEqualityComparer.Instance);
	private static readonly Dictionary<Component, Component> spawnedFrom = new Dictionary<Component, Component>(ReferenceEqualityComparer.Instance);

	public static void CreatePool<T>(T prefab) where T : Component
	{
		if ((Object)prefab == null)
		{
			return;
		}
		if (!pools.ContainsKey(prefab))
		{
			pools.Add(prefab, new List<Component>());
		}
	}

	public static T Spawn<T>(T prefab) where T : Component
	{
		return Spawn(prefab, Vector3.zero, Quaternion.identity);
	}

	public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		ForgetDestroyed();
		List<Component> pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			return MakeCopy(prefab, position, rotation);
		}
		T obj = null;
		while (pool.Count > 0 && (Object)obj == null)
		{
			obj = pool[pool.Count - 1] as T;
			pool.RemoveAt(pool.Count - 1);
		}
		if ((Object)obj == null)
		{
			obj = MakeCopy(prefab, position, rotation);
		}
		else
		{
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			obj.gameObject.SetActive(true);
		}
		spawnedFrom[obj] = prefab;
		return obj;
	}

	public static void Recycle<T>(T obj) where T : Component
	{
		if ((Object)obj == null)
		{
			return;
		}
		Component prefab;
		List<Component> pool;
		if (spawnedFrom.TryGetValue(obj, out prefab) && pools.TryGetValue(prefab, out pool))
		{
			spawnedFrom.Remove(obj);
			obj.gameObject.SetActive(false);
			obj.transform.parent = null;
			pool.Add(obj);
		}
		else
		{
			Object.Destroy(obj.gameObject);
		}
	}

	public static int Count<T>(T prefab) where T : Component
	{
		List<Component> pool;
		if ((Object)prefab == null || !pools.TryGetValue(prefab, out pool))
		{
			return 0;
		}
		int count = 0;
		for (int i = 0; i < pool.Count; i++)
		{
			if (pool[i] != null)
			{
				count++;
			}
		}
		return count;
	}

	private static T MakeCopy<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		Object copy = Object.Instantiate(prefab, position, rotation);
		T result = copy as T;
		if ((Object)result == null)
		{
			GameObject go = copy as GameObject;
			if (go != null)
			{
				result = go.GetComponent<T>();
			}
		}
		return result;
	}

	private static void ForgetDestroyed()
	{
		List<Component> gone = null;
		foreach (Component spawned in spawnedFrom.Keys)
		{
			if (spawned == null)
			{
				if (gone == null)
				{
					gone = new List<Component>();
				}
				gone.Add(spawned);
			}
		}
		if (gone != null)
		{
			for (int i = 0; i < gone.Count; i++)
			{
				spawnedFrom.Remove(gone[i]);
			}
		}
	}
}
