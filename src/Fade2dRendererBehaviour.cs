/*
 * Fades every SpriteRenderer, tk2dSprite and UI Image on this object and its descendants to a
 * given alpha, either instantly or with GoKit tweens over Duration seconds. Each public fade
 * method routes through FadeTo. FadeTo fires the start event, stops tweens from earlier fades,
 * collects the renderers, and applies TargetColor's RGB with the requested alpha.
 */
using UnityEngine;

using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class Fade2dRendererBehaviour : MonoBehaviour
{
	[SerializeField]
	private bool ApplyStartValueOnAwake;

	[SerializeField]
	private UnityEvent OnFadeAwayStart = new UnityEvent();

	[SerializeField]
	private UnityEvent OnFadeAwayEnd = new UnityEvent();

	[SerializeField]
	private UnityEvent OnFadeInStart = new UnityEvent();


	[SerializeField]
	private float Duration = 0.5f;
	[SerializeField]
	private float StartAlpha = 1;
	[SerializeField]
	private Color TargetColor = Color.white;

	private List<GoTween> tweens = new List<GoTween>();

	public void Start()
	{
		// Applies StartAlpha instantly during Start, which also fires the start and end events.
		if (ApplyStartValueOnAwake)
		{
			FadeTo(StartAlpha, false);
		}
	}


	[ContextMenu("Fade away")]
	public void FadeAway()
	{
		FadeTo(0);
	}


	public void FadeIn()
	{
		FadeTo(TargetColor.a);
	}

	public void FadeInInstantly()
	{
		FadeTo(TargetColor.a, false);
	}

	public void FadeAwayInstant()
	{
		FadeTo(0, false);
	}

	/// <summary>
	/// Only an alpha of exactly 0 counts as a fade away; any other value, however small, fires
	/// OnFadeInStart.
	/// </summary>
	private void FadeTo(float value, bool animated = true)
	{
		if(value == 0.0f)
		{
			OnFadeAwayStart.Invoke();
		}
		else
		{
			OnFadeInStart.Invoke();
		}
		
		// Stops tweens left running by earlier fades so they cannot overwrite the new target
		// color.
		foreach (var tween in tweens)
		{
			if (tween != null)
			{
				tween.destroy();
			}
		}


		List<SpriteRenderer> renderer = new List<SpriteRenderer>();
		List<Image> uiRenderer = new List<Image>();
		List<tk2dSprite> tk2dRenderer = new List<tk2dSprite>();
		GetChildrenOfType(transform, ref renderer);
		GetChildrenOfType(transform, ref tk2dRenderer);
		GetChildrenOfType(transform, ref uiRenderer);



		// RGB always comes from TargetColor, so a fade also recolors: with TargetColor (1, 0.5,
		// 0.5, 0.8), FadeAway tweens each renderer to (1, 0.5, 0.5, 0).
		Color targetColor = new Color(TargetColor.r, TargetColor.g, TargetColor.b, value);

		// An instant change fires OnFadeAwayEnd at once, whatever the alpha, so an instant fade in
		// fires it too.
		if(!animated)
		{
			OnFadeAwayEnd.Invoke();
		}

		bool startedActionIsSet = false;

		foreach (SpriteRenderer r in renderer)
		{
			if (animated)
				{
				var tween = Go.to(r, Duration, new GoTweenConfig().colorProp("color", targetColor, false));
				// In a fade away, only the first tween created gets the completion handler, taking
				// sprites, then tk2d sprites, then Images. All tweens share Duration, so that
				// tween marks the end of the whole fade. If no renderer is found, an animated fade
				// away never fires OnFadeAwayEnd.
				if(!startedActionIsSet&&value == 0.0f)
				{
					tween.setOnCompleteHandler((completedTween)=>{OnFadeAwayEnd.Invoke();});
					startedActionIsSet = true;
				}
				tweens.Add(tween);
			}
			else
			{
				r.color = targetColor;
			}
		}



		foreach (tk2dSprite r in tk2dRenderer)
		{
			if (animated)
				{
				var tween = Go.to(r, Duration, new GoTweenConfig().colorProp("color", targetColor, false));
				if(!startedActionIsSet&&value == 0.0f)
				{
					tween.setOnCompleteHandler((completedTween)=>{OnFadeAwayEnd.Invoke();});
					startedActionIsSet = true;
				}
				tweens.Add(tween);
			}
			else
			{
				r.color = targetColor;
			}
		}



		foreach (Image r in uiRenderer)
		{
			if (animated)
			{
				var tween = Go.to(r, Duration, new GoTweenConfig().colorProp("color", targetColor, false));
				if(!startedActionIsSet&&value == 0.0f)
				{
					tween.setOnCompleteHandler((completedTween)=>{OnFadeAwayEnd.Invoke();});
					startedActionIsSet = true;
				}
				tweens.Add(tween);
			}
			else
			{
				r.color = targetColor;
			}
		}
	}

	/// <summary>
	/// Walks depth first, parent before children; GetChild also returns inactive children, so
	/// renderers on disabled objects are collected too.
	/// </summary>
	private void GetChildrenOfType<T>(Transform parent, ref List<T> result) where T : Component
	{
		T component = parent.GetComponent<T>();
		if (component)
		{
			result.Add(component);
		}

		for (int i = 0; i < parent.childCount; i++)
		{
			GetChildrenOfType(parent.GetChild(i), ref result);
		}
	}
}
