// Stand-in for spine-unity (the older, global-namespace runtime): the asset holding a skeleton's data.
using Spine;
using UnityEngine;

/// <summary>
/// The exported skeleton of an art asset. No export is read: the data starts without animations
/// and creates each one on demand (see SkeletonData.FindAnimation); it is shared by every
/// SkeletonAnimation that uses this asset.
/// </summary>
public class SkeletonDataAsset : ScriptableObject
{
	private SkeletonData skeletonData;

	public SkeletonData GetSkeletonData(bool quiet)
	{
		if (skeletonData == null)
		{
			skeletonData = new SkeletonData(name);
		}
		return skeletonData;
	}
}
