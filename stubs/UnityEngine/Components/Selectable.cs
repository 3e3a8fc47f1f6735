// Engine stand-in: UnityEngine.UI.Selectable and Button (nothing is drawn; keeps the interactable flag; a test
// clicks a button with SimulateClick()).
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		private bool interactableValue = true;

		public bool interactable
		{
			get { return interactableValue; }
			set { interactableValue = value; }
		}
	}

	public class Button : Selectable
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		private ButtonClickedEvent onClickValue = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return onClickValue; }
			set { onClickValue = value; }
		}

		/// <summary>
		/// Clicks the button as a tap would: onClick runs unless the button is inactive, disabled or
		/// not interactable, or a CanvasGroup above it is not interactable. Returns whether it ran.
		/// </summary>
		public bool SimulateClick()
		{
			if (!IsActive() || !interactable)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && !group.interactable)
				{
					return false;
				}
			}
			onClickValue.Invoke();
			return true;
		}
	}
}
