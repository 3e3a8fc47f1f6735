using UnityEngine;

namespace Assets.Blacksmith
{
	/// <summary>
	/// Tells whether the screen is a high-density one that takes the 2x assets.
	/// </summary>
	public static class RetinaUtil
	{
		/// <summary>
		/// The 1x assets are laid out for 1024x768; a screen whose longer side is wider than that
		/// takes the 2x assets.
		/// </summary>
		public static bool IsHD ()
		{
			return Mathf.Max (Screen.width, Screen.height) > 1024;
		}
	}
}
