// Engine stand-in: CanvasGroup (nothing is drawn; keeps the alpha and interaction flags of a UI group).
namespace UnityEngine
{
	/// <summary>Alpha and interaction flags of a UI subtree; kept as set (nothing below reads them here).</summary>
	public sealed class CanvasGroup : Component
	{
		private float alphaValue = 1f;
		private bool interactableValue = true;
		private bool blocksRaycastsValue = true;

		public float alpha
		{
			get { return alphaValue; }
			set { alphaValue = Mathf.Clamp01(value); }
		}

		public bool interactable
		{
			get { return interactableValue; }
			set { interactableValue = value; }
		}

		public bool blocksRaycasts
		{
			get { return blocksRaycastsValue; }
			set { blocksRaycastsValue = value; }
		}
	}
}
