// Engine stand-in: UnityEngine.UI.Selectable and Button (nothing is drawn; keeps the interactable flag). A touch
// that begins and ends inside the button's rect on its canvas clicks it.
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

		// The finger that went down on the button, or -1.
		private int fingerId = -1;

		protected override void OnDisable()
		{
			base.OnDisable();
			fingerId = -1;
		}

		private void Update()
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began && fingerId < 0 && TakesTap(touch.position))
				{
					fingerId = touch.fingerId;
				}
				else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && touch.fingerId == fingerId)
				{
					fingerId = -1;
					if (touch.phase == TouchPhase.Ended && TakesTap(touch.position))
					{
						onClickValue.Invoke();
					}
				}
			}
		}

		// Whether the screen point lies inside the button's rect on its canvas (whose UI lies in screen
		// pixels) while the button is interactable and every CanvasGroup above it is interactable and
		// blocks raycasts.
		private bool TakesTap(Vector2 screenPoint)
		{
			RectTransform rect = transform as RectTransform;
			if (!interactable || rect == null || GetComponentInParent<Canvas>() == null)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && (!group.interactable || !group.blocksRaycasts))
				{
					return false;
				}
			}
			return rect.rect.Contains(rect.InverseTransformPoint(screenPoint));
		}
	}
}
