using UnityEngine;

/// <summary>
/// The swipe-up hint over the dolphin (on the prefab "aquarium/SwipeUpIndicator" that
/// DolphinInteractionHint places). Visible stays true until the player has made the dolphin jump
/// once; Hide keeps the hint out of sight for a while (the dolphin's intro jump). The hint shows
/// only while Visible is set and Hide is not.
/// </summary>
public class SwipeUpIndicator : MonoBehaviour
{
	public static bool Visible = true;
	public static bool Hide = false;

	private void LateUpdate()
	{
		bool show = Visible && !Hide;
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			r.enabled = show;
		}
	}
}
