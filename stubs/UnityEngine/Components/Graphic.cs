// Engine stand-in: UnityEngine.UI.Graphic and MaskableGraphic, the drawable UI elements (nothing is drawn; colour is kept).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>A UI element with a colour. CrossFadeAlpha sets the target alpha at once (nothing is drawn to fade).</summary>
	public abstract class Graphic : UIBehaviour
	{
		private Color colorValue = Color.white;

		public virtual Color color
		{
			get { return colorValue; }
			set { colorValue = value; }
		}

		/// <summary>Fades the alpha toward the target; here the target alpha is written into color.a at once.</summary>
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color c = colorValue;
			c.a = alpha;
			colorValue = c;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
