/*
 * Extension methods that let pooling be called on a component prefab itself; each one forwards to
 * the matching static ObjectPool method.
 */
using UnityEngine;

/// <summary>
/// This script is to add the pooling function to a GameObject.
/// </summary>
public static class ObjectPoolExtensions
{
	public static void CreatePool<T> (this T prefab) where T : Component
	{
		ObjectPool.CreatePool<T>(prefab);
	}
	
	public static T Spawn<T> (this T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		return ObjectPool.Spawn<T>(prefab, position, rotation);
	}
	
	/// <summary>
	/// Without a rotation the spawn uses Quaternion.identity, and without a position too it uses
	/// Vector3.zero.
	/// </summary>
	public static T Spawn<T> (this T prefab, Vector3 position) where T : Component
	{
		return ObjectPool.Spawn<T>(prefab, position,  Quaternion.identity);
	}

	public static T Spawn<T> (this T prefab) where T : Component
	{
		return ObjectPool.Spawn<T>(prefab, Vector3.zero, Quaternion.identity);
	}

	public static void Recycle<T> (this T obj) where T : Component
	{
		ObjectPool.Recycle<T>(obj);
	}
	
	/// <summary>
	/// Count lacks this, so it must be called as ObjectPoolExtensions.Count(prefab), not on the
	/// prefab.
	/// </summary>
	public static int Count<T>(T prefab) where T : Component
	{
 		return ObjectPool.Count<T>(prefab);
	}

}
