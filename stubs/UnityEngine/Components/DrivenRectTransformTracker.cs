// Engine stand-in: DrivenRectTransformTracker (marks RectTransform properties as driven by a layout component; nothing is kept here).
namespace UnityEngine
{
	/// <summary>Takes what a layout component drives and keeps nothing (the editor locks those properties).</summary>
	public struct DrivenRectTransformTracker
	{
		public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
		{
		}

		public void Clear()
		{
		}
	}
}
