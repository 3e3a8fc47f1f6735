// Engine stand-in: UnityEngine.UI.Selectable and Button (nothing is drawn or clicked; keeps the interactable flag).
using UnityEngine.EventSystems;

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
	}
}
