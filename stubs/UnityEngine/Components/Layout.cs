// Engine stand-in: the UI layout interfaces and LayoutRebuilder (there is no canvas to lay out; a rebuild request is a no-op).
namespace UnityEngine.UI
{
	/// <summary>A component the layout system asks to set sizes, horizontal first.</summary>
	public interface ILayoutController
	{
		void SetLayoutHorizontal();

		void SetLayoutVertical();
	}

	/// <summary>A layout controller that drives its own RectTransform.</summary>
	public interface ILayoutSelfController : ILayoutController
	{
	}

	public class LayoutRebuilder
	{
		private LayoutRebuilder()
		{
		}

		/// <summary>Asks for the layout to be rebuilt at the next canvas update; there is no canvas here, so nothing happens.</summary>
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
		}
	}
}
