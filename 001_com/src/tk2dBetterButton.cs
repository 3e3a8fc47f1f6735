using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A tk2d button that tells a finished tap from an aborted one. Going down shows buttonDownSprite;
/// a release over the button shows buttonPressedSprite for pressedWaitTime and then
/// buttonUpSprite, raises ButtonUpInsideEvent and sends messageName to targetObject; a release
/// outside only shows buttonUpSprite. An empty sprite name leaves the sprite as it is. Nothing taps
/// it here, as with tk2dButton: the host or a test presses it with SimulatePress(), or with
/// SimulateDown() and then SimulateUp(inside). A disabled button, one on an inactive object or one
/// whose collider is switched off takes no press.
/// </summary>
public class tk2dBetterButton : MonoBehaviour
{
	/// <summary>
	/// Object that gets messageName (with GameObject.SendMessage) when the button is released inside.
	/// </summary>
	public GameObject targetObject;
	
	public string messageName = "";
	
	public string buttonDownSprite = "";
	
	public string buttonUpSprite = "";
	
	public string buttonPressedSprite = "";
	
	/// <summary>
	/// Seconds the pressed sprite stays before the up sprite comes back.
	/// </summary>
	public float pressedWaitTime = 0.3f;
	
	public event Action<tk2dBetterButton> ButtonUpInsideEvent;
	
	private bool down;
	
	private Coroutine showUpSprite;
	
	void OnDisable()
	{
		down = false;
	}
	
	/// <summary>
	/// A finger goes down on the button and lifts over it. Returns whether the press was taken.
	/// </summary>
	public bool SimulatePress()
	{
		return SimulateDown() && SimulateUp(true);
	}
	
	/// <summary>
	/// A finger goes down on the button. Returns whether the button took it.
	/// </summary>
	public bool SimulateDown()
	{
		if (!CanBePressed())
		{
			return false;
		}
		if (showUpSprite != null)
		{
			StopCoroutine(showUpSprite);
			showUpSprite = null;
		}
		down = true;
		ShowSprite(buttonDownSprite);
		return true;
	}
	
	/// <summary>
	/// The finger that went down lifts, over the button (inside) or away from it. Returns whether a
	/// press ended here.
	/// </summary>
	public bool SimulateUp(bool inside)
	{
		if (!down)
		{
			return false;
		}
		down = false;
		if (!inside || !CanBePressed())
		{
			ShowSprite(buttonUpSprite);
			return false;
		}
		ShowSprite(buttonPressedSprite);
		showUpSprite = StartCoroutine(ShowUpSpriteAfterWait());
		if (ButtonUpInsideEvent != null)
		{
			ButtonUpInsideEvent(this);
		}
		if (targetObject != null && !string.IsNullOrEmpty(messageName))
		{
			targetObject.SendMessage(messageName, SendMessageOptions.DontRequireReceiver);
		}
		return true;
	}
	
	private bool CanBePressed()
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return false;
		}
		Collider buttonCollider = GetComponent<Collider>();
		return buttonCollider == null || buttonCollider.enabled;
	}
	
	private IEnumerator ShowUpSpriteAfterWait()
	{
		yield return new WaitForSeconds(pressedWaitTime);
		ShowSprite(buttonUpSprite);
		showUpSprite = null;
	}
	
	private void ShowSprite(string spriteName)
	{
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null && !string.IsNullOrEmpty(spriteName))
		{
			sprite.SetSprite(spriteName);
		}
	}
}
