using strange.extensions.mediation.impl;

namespace com.eltetro
{
	/// <summary>
	/// The main scene's sound view. SoundMediator is bound to it and does the work: it turns board
	/// events into sound requests for the main context.
	/// </summary>
	public class SoundView : View
	{
		/// <summary>
		/// Called by the mediator on registration. The view has nothing drawn to set up.
		/// </summary>
		public void init ()
		{
		}
	}
}
