// Stand-in for spine-unity (the older, global-namespace runtime): the component that plays a skeleton's animations in simulated time.
using System;
using Spine;
using UnityEngine;

/// <summary>
/// Holds a skeleton and its AnimationState, built from skeletonDataAsset (an empty asset of its
/// own when none is set) the first time either is used. Update advances the state by
/// Time.deltaTime * timeScale. Nothing is drawn.
/// </summary>
public class SkeletonAnimation : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public float timeScale = 1f;

	// Runtime state belongs to one component: a copy made by Instantiate builds its own.
	[NonSerialized]
	private int runtimeOwner;
	[NonSerialized]
	private Spine.AnimationState animationState;
	[NonSerialized]
	private Skeleton runtimeSkeleton;

	public Spine.AnimationState state
	{
		get
		{
			EnsureRuntime();
			return animationState;
		}
	}

	public Skeleton skeleton
	{
		get
		{
			EnsureRuntime();
			return runtimeSkeleton;
		}
	}

	private void Awake()
	{
		EnsureRuntime();
	}

	private void Update()
	{
		EnsureRuntime();
		animationState.Update(Time.deltaTime * timeScale);
	}

	private void EnsureRuntime()
	{
		int id = GetInstanceID();
		if (runtimeOwner == id && animationState != null)
		{
			return;
		}
		runtimeOwner = id;
		if (skeletonDataAsset == null)
		{
			skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
			skeletonDataAsset.name = name + " SkeletonData";
		}
		SkeletonData data = skeletonDataAsset.GetSkeletonData(true);
		runtimeSkeleton = new Skeleton(data);
		animationState = new Spine.AnimationState(new AnimationStateData(data));
	}
}
