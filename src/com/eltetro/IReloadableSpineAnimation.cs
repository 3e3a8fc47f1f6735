namespace com.eltetro
{
	/// <summary>
	/// A view on a puzzle asset whose animation restarts when the board shows the asset again.
	/// </summary>
	public interface IReloadableSpineAnimation
	{
		void ReloadAnimation();
	}
}
