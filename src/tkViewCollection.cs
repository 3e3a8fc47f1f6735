using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades a panel of tk2d sprites and text meshes as one: Alpha (0 to 1, tweenable with GoKit's
/// floatProp("Alpha")) times each element's own alpha, as it was when the collection first saw it,
/// becomes that element's alpha. Elements under the collection, inactive ones included, are
/// covered; ones added later (reloaded content) take the current Alpha in the next LateUpdate.
/// Sprites take it through their colour, texts through their renderer's material colour.
/// A hidden collection (Alpha 0) takes no taps: it switches its colliders off, and on again when
/// it shows.
/// </summary>
public class tkViewCollection : MonoBehaviour
{
	[SerializeField]
	private float alpha = 1f;
	
	private Dictionary<Component, float> ownAlphas = new Dictionary<Component, float>();
	
	// Colliders switched off while hidden (ones switched off by others stay off).
	private List<Collider> hiddenColliders = new List<Collider>();
	
	public float Alpha
	{
		get
		{
			return alpha;
		}
		set
		{
			alpha = Mathf.Clamp01(value);
			Apply(true);
		}
	}
	
	void LateUpdate()
	{
		Apply(false);
	}
	
	/// <summary>
	/// Sets the alpha of every element, or with all false only of the elements not seen before.
	/// </summary>
	private void Apply(bool all)
	{
		foreach (tk2dBaseSprite sprite in GetComponentsInChildren<tk2dBaseSprite>(true))
		{
			bool seen = ownAlphas.ContainsKey(sprite);
			if (!seen)
			{
				ownAlphas[sprite] = sprite.color.a;
			}
			if (all || !seen)
			{
				Color color = sprite.color;
				color.a = ownAlphas[sprite] * alpha;
				sprite.color = color;
			}
		}
		
		foreach (TextMesh text in GetComponentsInChildren<TextMesh>(true))
		{
			Renderer textRenderer = text.GetComponent<Renderer>();
			if (textRenderer == null)
			{
				continue;
			}
			bool seen = ownAlphas.ContainsKey(text);
			if (!seen)
			{
				ownAlphas[text] = textRenderer.material.color.a;
			}
			if (all || !seen)
			{
				Color color = textRenderer.material.color;
				color.a = ownAlphas[text] * alpha;
				textRenderer.material.color = color;
			}
		}
		
		if (alpha > 0f)
		{
			foreach (Collider hidden in hiddenColliders)
			{
				if (hidden != null)
				{
					hidden.enabled = true;
				}
			}
			hiddenColliders.Clear();
		}
		else
		{
			foreach (Collider element in GetComponentsInChildren<Collider>(true))
			{
				if (element.enabled)
				{
					element.enabled = false;
					hiddenColliders.Add(element);
				}
			}
		}
		
		ForgetDestroyedElements();
	}
	
	private void ForgetDestroyedElements()
	{
		List<Component> destroyed = null;
		foreach (Component element in ownAlphas.Keys)
		{
			if (element == null)
			{
				if (destroyed == null)
				{
					destroyed = new List<Component>();
				}
				destroyed.Add(element);
			}
		}
		if (destroyed != null)
		{
			foreach (Component element in destroyed)
			{
				ownAlphas.Remove(element);
			}
		}
	}
}
