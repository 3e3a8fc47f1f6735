// Stand-in for 2D Toolkit (not the plug-in): sprite animation. A clip plays for frames / fps seconds of simulated
// time, advanced in the animator's Update. A clip the library does not hold is made on demand with
// DefaultClipFrames frames at DefaultClipFps (10 at 30 fps: 1/3 s) and plays once; looping clips
// never complete.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
	// When set, entering this frame shows this sprite of this collection.
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	// Entering this frame raises AnimationEventTriggered.
	public bool triggerEvent;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once
	}

	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Once;

	// Seconds one run of the clip takes.
	internal float Duration
	{
		get { return fps > 0f ? frames.Length / fps : 0f; }
	}
}

// The clip library of animators.
public class tk2dSpriteAnimation : UnityEngine.Object
{
	public const int DefaultClipFrames = 10;
	public const float DefaultClipFps = 30f;

	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimation()
	{
	}

	// The named clip; an unknown name gets a new default clip (10 frames, 30 fps, played once).
	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		if (name == null)
		{
			name = "";
		}
		foreach (tk2dSpriteAnimationClip clip in clips)
		{
			if (clip != null && clip.name == name)
			{
				return clip;
			}
		}
		tk2dSpriteAnimationClip made = new tk2dSpriteAnimationClip();
		made.name = name;
		made.fps = DefaultClipFps;
		made.frames = new tk2dSpriteAnimationFrame[DefaultClipFrames];
		for (int i = 0; i < made.frames.Length; i++)
		{
			made.frames[i] = new tk2dSpriteAnimationFrame();
		}
		List<tk2dSpriteAnimationClip> list = new List<tk2dSpriteAnimationClip>(clips);
		list.Add(made);
		clips = list.ToArray();
		return made;
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;

	// Raised once when a clip that plays once reaches its end.
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	// Raised on entering a frame whose triggerEvent is set (animator, clip, frame index).
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	private tk2dSpriteAnimationClip currentClip;
	private bool playing;
	private float clipTime;
	// Frames entered since the clip started (counting on past the end of a loop).
	private int framesEntered;
	private tk2dBaseSprite sprite;

	private void Awake()
	{
		sprite = Sprite;
	}

	// The sprite this animator drives (one is added to the object when it has none).
	public tk2dBaseSprite Sprite
	{
		get
		{
			if (sprite == null)
			{
				sprite = GetComponent<tk2dBaseSprite>();
				if (sprite == null)
				{
					sprite = gameObject.AddComponent<tk2dSprite>();
				}
			}
			return sprite;
		}
	}

	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return currentClip; }
	}

	public bool Playing
	{
		get { return playing; }
	}

	public bool IsPlaying(string name)
	{
		return playing && currentClip != null && currentClip.name == name;
	}

	public bool IsPlaying(tk2dSpriteAnimationClip clip)
	{
		return playing && currentClip != null && currentClip == clip;
	}

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		if (Library == null)
		{
			Library = new tk2dSpriteAnimation();
			Library.name = gameObject.name + " clips";
		}
		return Library.GetClipByName(name);
	}

	// Plays the current clip again, or else the first clip of the library (or a default clip).
	public void Play()
	{
		tk2dSpriteAnimationClip clip = currentClip;
		if (clip == null)
		{
			clip = Library != null && Library.clips.Length > 0 ? Library.clips[0] : GetClipByName("default");
		}
		Play(clip);
	}

	public void Play(string name)
	{
		Play(GetClipByName(name));
	}

	// Starts the clip from its first frame; a clip that is already playing just goes on.
	public void Play(tk2dSpriteAnimationClip clip)
	{
		if (clip == null)
		{
			return;
		}
		if (playing && clip == currentClip)
		{
			return;
		}
		currentClip = clip;
		playing = true;
		clipTime = 0f;
		framesEntered = 0;
		ShowFrame(0);
	}

	// Stops where it is, without raising AnimationCompleted.
	public void Stop()
	{
		playing = false;
	}

	// Shows a frame of the current clip and goes on playing from there.
	public void SetFrame(int frame)
	{
		if (currentClip == null || currentClip.frames.Length == 0)
		{
			return;
		}
		frame = Mathf.Clamp(frame, 0, currentClip.frames.Length - 1);
		clipTime = currentClip.fps > 0f ? frame / currentClip.fps : 0f;
		framesEntered = frame + 1;
		ShowFrame(frame);
	}

	private void Update()
	{
		if (!playing || currentClip == null)
		{
			return;
		}
		tk2dSpriteAnimationClip clip = currentClip;
		int count = clip.frames.Length;
		float length = clip.Duration;
		clipTime += Time.deltaTime;

		bool looping = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop;
		int reached = clip.fps > 0f ? (int)(clipTime * clip.fps) : 0;
		if (!looping && count > 0)
		{
			reached = Mathf.Min(reached, count - 1);
		}
		// Enter every frame passed since the last update (at most one run's worth).
		int first = Mathf.Max(framesEntered, reached - count + 1);
		for (int f = first; f <= reached && count > 0; f++)
		{
			EnterFrame(clip, f % count);
			if (currentClip != clip || !playing)
			{
				return;
			}
		}
		framesEntered = Mathf.Max(framesEntered, reached + 1);

		if (!looping && clipTime >= length)
		{
			playing = false;
			if (AnimationCompleted != null)
			{
				AnimationCompleted(this, clip);
			}
		}
	}

	private void EnterFrame(tk2dSpriteAnimationClip clip, int index)
	{
		ShowFrame(index);
		if (clip.frames[index] != null && clip.frames[index].triggerEvent && AnimationEventTriggered != null)
		{
			AnimationEventTriggered(this, clip, index);
		}
	}

	private void ShowFrame(int index)
	{
		if (currentClip == null || index < 0 || index >= currentClip.frames.Length)
		{
			return;
		}
		tk2dSpriteAnimationFrame frame = currentClip.frames[index];
		if (frame != null && frame.spriteCollection != null)
		{
			Sprite.SetSprite(frame.spriteCollection, frame.spriteId);
		}
	}
}
