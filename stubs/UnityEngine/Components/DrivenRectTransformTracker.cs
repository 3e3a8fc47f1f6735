// Engine stand-in: DrivenRectTransformTracker (marks RectTransform properties as driven by a layout component; only recorded here).
namespace UnityEngine
{
	/// <summary>Records what a layout component drives; nothing else reads it (the editor locks those properties).</summary>
	public struct DrivenRectTransformTracker
	{
		private int drivenCount;
		private DrivenTransformProperties drivenProperties;

		public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
		{
			drivenCount++;
			this.drivenProperties |= drivenProperties;
		}

		// What is driven now (for checks; the engine has no such member).
		internal int DrivenCount
		{
			get { return drivenCount; }
		}

		internal DrivenTransformProperties DrivenProperties
		{
			get { return drivenProperties; }
		}

		public void Clear()
		{
			drivenCount = 0;
			drivenProperties = DrivenTransformProperties.None;
		}
	}
}
