// Engine stand-in: Canvas, as a screen-space overlay canvas (nothing is drawn). Each frame the engine lays it over
// the screen (centred on it, the screen's size), so the UI below it lies in screen pixels.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		// Every canvas made (added or cloned), so the frame needs no search of all objects.
		private static readonly List<Canvas> canvases = new List<Canvas>();

		public Canvas()
		{
			canvases.Add(this);
		}

		internal static void PlaceAll()
		{
			canvases.RemoveAll(canvas => canvas == null);
			foreach (Canvas canvas in canvases)
			{
				Transform t = canvas.transform;
				t.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
				RectTransform rect = t as RectTransform;
				if (rect != null)
				{
					rect.sizeDelta = new Vector2(Screen.width, Screen.height);
				}
			}
		}
	}
}
