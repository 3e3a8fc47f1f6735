/*
 * Opens the URL field through Application.OpenURL each time the required tk2dButton on this object
 * is pressed.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(tk2dButton))]
public class Hyperlink : MonoBehaviour
{
	public string URL;

	private void Start()
	{
		tk2dButton button = GetComponent<tk2dButton>();
		button.ButtonPressedEvent += (source) =>
			{
				Application.OpenURL(URL);
			};
	}
}
