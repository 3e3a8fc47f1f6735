using System;
using UnityEngine;

/// <summary>
/// An on/off switch built on a tk2d button: each press of the button flips State, shows the on or
/// off sprite on the object's tk2d sprite and raises ToggleButtonChangedValue with the new state.
/// Setting the state from code (State, SetState) changes the sprite only and raises nothing, so a
/// listener may set State inside its handler, e.g. to refuse turning a button off.
/// </summary>
[RequireComponent(typeof(tk2dButton))]
public class tkToggleButton : MonoBehaviour
{
	/// <summary>
	/// Sprite names shown for the two states; an empty name leaves the sprite as it is.
	/// </summary>
	public string onSprite = "";
	
	public string offSprite = "";
	
	[SerializeField]
	private bool state;
	
	private tk2dButton button;
	
	private tk2dBaseSprite sprite;
	
	/// <summary>
	/// Raised after a press has flipped the state, with the new state.
	/// </summary>
	public event Action<tkToggleButton, bool> ToggleButtonChangedValue;
	
	public bool State
	{
		get
		{
			return state;
		}
		set
		{
			SetState(value, false);
		}
	}
	
	void Awake()
	{
		button = GetComponent<tk2dButton>();
		if (button == null)
		{
			// The engine adds the required button itself; this covers a host that does not.
			button = gameObject.AddComponent<tk2dButton>();
		}
		button.ButtonPressedEvent += ButtonPressed;
		ShowState();
	}
	
	void OnDestroy()
	{
		if (button != null)
		{
			button.ButtonPressedEvent -= ButtonPressed;
		}
	}
	
	/// <summary>
	/// Sets the state from code. animated tells whether the change is meant to be seen (the other
	/// language buttons turning off as one is chosen) or made off screen (the parents corner filled
	/// in before it slides in); the toggle has only its two sprites, so both show the new sprite at
	/// once. Neither raises ToggleButtonChangedValue: only a press does.
	/// </summary>
	public void SetState(bool state, bool animated)
	{
		this.state = state;
		ShowState();
	}
	
	private void ButtonPressed(tk2dButton source)
	{
		if (!enabled)
		{
			return;
		}
		state = !state;
		ShowState();
		if (ToggleButtonChangedValue != null)
		{
			ToggleButtonChangedValue(this, state);
		}
	}
	
	private void ShowState()
	{
		string spriteName = state ? onSprite : offSprite;
		if (sprite == null)
		{
			sprite = GetComponent<tk2dBaseSprite>();
		}
		if (sprite != null && !string.IsNullOrEmpty(spriteName))
		{
			sprite.SetSprite(spriteName);
		}
	}
}
