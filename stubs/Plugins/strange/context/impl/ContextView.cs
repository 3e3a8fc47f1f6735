// Stand-in for the StrangeIoC framework: the context view (root MonoBehaviour of a context).
using UnityEngine;
using strange.extensions.context.api;

namespace strange.extensions.context.impl
{
	/// <summary>
	/// The root of a context's hierarchy; views below it register with its context. Subclasses create
	/// the context in their own Awake. When it is destroyed its context is taken out of the
	/// cross-context fan-out (and stops being firstContext).
	/// </summary>
	public class ContextView : MonoBehaviour
	{
		public ContextView()
		{
		}

		public IContext context { get; set; }

		protected virtual void OnDestroy()
		{
			MVCSContext mvcsContext = context as MVCSContext;
			if (mvcsContext != null)
			{
				mvcsContext.remove();
			}
		}
	}
}
