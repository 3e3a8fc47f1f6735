// Engine stand-in: Canvas, as a screen-space overlay canvas (nothing is drawn). Each frame the engine lays it over
// the screen (centred on it, the screen's size), so the UI below it lies in screen pixels.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		internal static void PlaceAll()
		{
			foreach (Object o in EngineHost.FindLiveObjects(typeof(Canvas)))
			{
				Transform t = ((Canvas)o).transform;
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
