/*
 * Places toggleButton to the right of this object's sprite by adding both sprites' half-widths and
 * a 15-unit gap; Awake must run before Layout, which needs the sprite.
 */
using UnityEngine;

public class LayoutToggleButton : MonoBehaviour
{
	private const float padding = 15.0f;

	public tk2dSprite toggleButton;

	private tk2dSprite sprite;

	void Awake()
	{
		sprite = GetComponent<tk2dSprite>();
	}

	public void Layout()
	{
		var position = this.transform.position;
		var pos = new Vector3(position.x + sprite.GetBounds().extents.x, position.y, position.z);
		var newPosition = new Vector3(pos.x + toggleButton.GetBounds().extents.x + padding, pos.y, pos.z);

		toggleButton.transform.position = newPosition;
	}
}
