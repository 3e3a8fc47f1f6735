// Stand-in for the Spine runtime: a skeleton's data (its animations), the skeleton and the mix data of an AnimationState.
using System;
using System.Collections.Generic;

namespace Spine
{
	/// <summary>
	/// The animations of one skeleton asset. The stand-in holds no authored data: an animation
	/// asked for by name is created on demand with DefaultDuration.
	/// </summary>
	public class SkeletonData
	{
		public const float DefaultDuration = 1f;

		private List<Animation> animations = new List<Animation>();

		public SkeletonData(string name)
		{
		}

		public Animation FindAnimation(string animationName)
		{
			if (animationName == null)
			{
				throw new ArgumentNullException("animationName");
			}
			for (int i = 0; i < animations.Count; i++)
			{
				if (animations[i].name == animationName)
				{
					return animations[i];
				}
			}
			Animation created = new Animation(animationName, DefaultDuration);
			animations.Add(created);
			return created;
		}
	}

	public class AnimationStateData
	{
		private SkeletonData skeletonData;

		public AnimationStateData(SkeletonData skeletonData)
		{
			this.skeletonData = skeletonData;
		}

		public SkeletonData SkeletonData
		{
			get { return skeletonData; }
		}
	}

	/// <summary>
	/// The posed skeleton; only FlipX is kept, as nothing is drawn.
	/// </summary>
	public class Skeleton
	{
		public bool FlipX;

		public Skeleton(SkeletonData data)
		{
		}
	}
}
