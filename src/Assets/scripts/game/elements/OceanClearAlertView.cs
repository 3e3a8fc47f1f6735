using System;
using com.eltetro;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

namespace Assets.scripts.game.elements
{
	/// <summary>
	/// The alert that asks whether to clear the ocean (prefab "aquarium/UI/ClearOceanAlertPrefap").
	/// Confirm runs ConfirmAction, Cancel does not; either then runs CompletitionAction and closes
	/// the alert, shrinking it away first when its PopupDialogAnimations is on. Only the first
	/// answer counts. A tap on ConfirmButton or CancelButton (child objects with colliders, reached
	/// by the menu camera's input) answers; Confirm and Cancel can also be called or sent directly.
	/// </summary>
	public class OceanClearAlertView : MonoBehaviour
	{
		public Action ConfirmAction;
		public Action CompletitionAction;

		public GameObject ConfirmButton;
		public GameObject CancelButton;

		private bool _answered;

		private void Start()
		{
			ListenForTap(ConfirmButton, OnConfirmDown);
			ListenForTap(CancelButton, OnCancelDown);
		}

		public void Confirm()
		{
			Answer(true);
		}

		public void Cancel()
		{
			Answer(false);
		}

		private void OnConfirmDown(IEvent e)
		{
			Confirm();
		}

		private void OnCancelDown(IEvent e)
		{
			Cancel();
		}

		private void Answer(bool confirmed)
		{
			if (_answered)
			{
				return;
			}
			_answered = true;
			if (confirmed && ConfirmAction != null)
			{
				ConfirmAction();
			}
			if (CompletitionAction != null)
			{
				CompletitionAction();
			}
			PopupDialogAnimations popup = GetComponent<PopupDialogAnimations>();
			if (popup != null && popup.enabled)
			{
				popup.Dismiss(() => Destroy(gameObject));
			}
			else
			{
				Destroy(gameObject);
			}
		}

		private static void ListenForTap(GameObject button, EventCallback handler)
		{
			if (button == null)
			{
				return;
			}
			InputDetectable input = button.GetComponent<InputDetectable>();
			if (input == null)
			{
				input = button.AddComponent<InputDetectable>();
			}
			input.dispatcher.AddListener(InputEvent.DOWN, handler);
		}
	}
}
