// Stand-in for 2D Toolkit (not the plug-in): the tk2d button. Nothing taps it here: the host or a test presses it by
// calling SimulatePress(), which raises ButtonPressedEvent and sends messageName to targetObject.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandler(tk2dButton source);

	// Object that gets messageName (with GameObject.SendMessage) when the button is pressed.
	public GameObject targetObject;
	public string messageName = "";

	public event ButtonHandler ButtonPressedEvent;

	// Presses the button as a tap would. A disabled button or one on an inactive object ignores it;
	// the return value says whether the press was taken.
	public bool SimulatePress()
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return false;
		}
		if (ButtonPressedEvent != null)
		{
			ButtonPressedEvent(this);
		}
		if (targetObject != null && !string.IsNullOrEmpty(messageName))
		{
			targetObject.SendMessage(messageName, SendMessageOptions.DontRequireReceiver);
		}
		return true;
	}
}
