// Stand-in for 2D Toolkit (not the plug-in): the tk2d button. A touch that begins on the button's collider and ends
// on it presses the button: ButtonPressedEvent, then messageName sent to targetObject. The touch is seen through
// the camera that shows the button (its culling mask holds the button's layer and the button lies in its view), and
// only the nearest collider along that camera's ray takes it.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandler(tk2dButton source);

	// Object that gets messageName (with GameObject.SendMessage) when the button is pressed.
	public GameObject targetObject;
	public string messageName = "";

	public event ButtonHandler ButtonPressedEvent;

	// The finger that went down on the button, or -1.
	private int fingerId = -1;

	void OnDisable()
	{
		fingerId = -1;
	}

	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began && fingerId < 0 && IsTouched(gameObject, touch.position))
			{
				fingerId = touch.fingerId;
			}
			else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && touch.fingerId == fingerId)
			{
				fingerId = -1;
				if (touch.phase == TouchPhase.Ended && IsTouched(gameObject, touch.position))
				{
					Press();
				}
			}
		}
	}

	private void Press()
	{
		if (ButtonPressedEvent != null)
		{
			ButtonPressedEvent(this);
		}
		if (targetObject != null && !string.IsNullOrEmpty(messageName))
		{
			targetObject.SendMessage(messageName, SendMessageOptions.DontRequireReceiver);
		}
	}

	// The camera that shows the object: the deepest one whose culling mask holds the object's layer and
	// whose view the object lies in, or null.
	internal static Camera ViewOf(GameObject target)
	{
		Camera view = null;
		foreach (Camera camera in Camera.allCameras)
		{
			Vector3 point = camera.WorldToViewportPoint(target.transform.position);
			bool shown = point.x >= 0f && point.x <= 1f && point.y >= 0f && point.y <= 1f && point.z >= camera.nearClipPlane && point.z <= camera.farClipPlane;
			if (shown && (camera.cullingMask & (1 << target.layer)) != 0 && (view == null || camera.depth > view.depth))
			{
				view = camera;
			}
		}
		return view;
	}

	// Whether the nearest collider under the screen point, seen through the camera that shows the
	// target, is the target's own.
	internal static bool IsTouched(GameObject target, Vector2 screenPoint)
	{
		Camera view = ViewOf(target);
		if (view == null)
		{
			return false;
		}
		Ray ray = view.ScreenPointToRay(screenPoint);
		RaycastHit hit;
		return Physics.Raycast(ray.origin, ray.direction, out hit, view.farClipPlane, view.cullingMask) && hit.collider.gameObject == target;
	}
}
