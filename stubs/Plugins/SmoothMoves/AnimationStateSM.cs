// Stand-in for the SmoothMoves bone-animation plug-in: the playback state of one clip of a BoneAnimation.
using System;
using UnityEngine;

namespace SmoothMoves
{
	/// <summary>
	/// One clip known to a BoneAnimation: its name, length in seconds, speed, wrap mode and the
	/// current play time. Clips that no authored data describes get BoneAnimation.DefaultClipLength.
	/// </summary>
	[Serializable]
	public class AnimationStateSM
	{
		[SerializeField]
		private string clipName;
		[SerializeField]
		private float clipLength;
		[SerializeField]
		private float clipSpeed = 1f;
		[SerializeField]
		private WrapMode clipWrapMode = WrapMode.Once;
		[NonSerialized]
		private float clipTime;

		// For the engine's serializer.
		private AnimationStateSM()
		{
		}

		public AnimationStateSM(string name, float length, WrapMode wrapMode)
		{
			clipName = name;
			clipLength = length;
			clipWrapMode = wrapMode;
		}

		public string name
		{
			get { return clipName; }
		}

		/// <summary>
		/// Length in seconds; a host may set it to match the authored clip.
		/// </summary>
		public float length
		{
			get { return clipLength; }
			set { clipLength = Mathf.Max(0f, value); }
		}

		public float speed
		{
			get { return clipSpeed; }
			set { clipSpeed = value; }
		}

		public WrapMode wrapMode
		{
			get { return clipWrapMode; }
			set { clipWrapMode = value; }
		}

		/// <summary>
		/// Seconds played in the current pass.
		/// </summary>
		public float time
		{
			get { return clipTime; }
			set { clipTime = value; }
		}

		// A fresh state with the same clip settings, for a cloned BoneAnimation.
		internal AnimationStateSM CopyClip()
		{
			AnimationStateSM copy = new AnimationStateSM(clipName, clipLength, clipWrapMode);
			copy.clipSpeed = clipSpeed;
			return copy;
		}
	}
}
