using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A tk2d button that tells a finished tap from an aborted one. A finger going down on it shows
/// buttonDownSprite; lifting it over the button shows buttonPressedSprite for pressedWaitTime and
/// then buttonUpSprite, raises ButtonUpInsideEvent and sends messageName to targetObject; lifting it
/// elsewhere only shows buttonUpSprite. An empty sprite name leaves the sprite as it is. The finger
/// is seen through the camera that shows the button (its culling mask holds the button's layer and
/// the button lies in its view), and only the nearest collider along that camera's ray takes it, so
/// a disabled button, one on an inactive object or one whose collider is switched off takes none.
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
	
	// The finger that went down on the button, or -1.
	private int fingerId = -1;
	
	private Coroutine showUpSprite;
	
	void OnDisable()
	{
		fingerId = -1;
	}
	
	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began && fingerId < 0 && IsTouched(touch.position))
			{
				Down(touch.fingerId);
			}
			else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && touch.fingerId == fingerId)
			{
				fingerId = -1;
				Up(touch.phase == TouchPhase.Ended && IsTouched(touch.position));
			}
		}
	}
	
	private void Down(int finger)
	{
		if (showUpSprite != null)
		{
			StopCoroutine(showUpSprite);
			showUpSprite = null;
		}
		fingerId = finger;
		ShowSprite(buttonDownSprite);
	}
	
	private void Up(bool inside)
	{
		if (!inside)
		{
			ShowSprite(buttonUpSprite);
			return;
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
	}
	
	/// <summary>
	/// Whether the nearest collider under the screen point, seen through the camera that shows the
	/// button, is the button's own.
	/// </summary>
	private bool IsTouched(Vector2 screenPoint)
	{
		Camera view = null;
		foreach (Camera camera in Camera.allCameras)
		{
			Vector3 point = camera.WorldToViewportPoint(transform.position);
			bool shown = point.x >= 0f && point.x <= 1f && point.y >= 0f && point.y <= 1f && point.z >= camera.nearClipPlane && point.z <= camera.farClipPlane;
			if (shown && (camera.cullingMask & (1 << gameObject.layer)) != 0 && (view == null || camera.depth > view.depth))
			{
				view = camera;
			}
		}
		if (view == null)
		{
			return false;
		}
		Ray ray = view.ScreenPointToRay(screenPoint);
		RaycastHit hit;
		return Physics.Raycast(ray.origin, ray.direction, out hit, view.farClipPlane, view.cullingMask) && hit.collider.gameObject == gameObject;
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
