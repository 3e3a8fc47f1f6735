using UnityEngine;

namespace com.eltetro
{
	/// <summary>
	/// Frame counter for debug builds: shows the frames per second, averaged over half a second,
	/// in the GUIText on the same object.
	/// </summary>
	public class FPS : MonoBehaviour
	{
		public float updateInterval = 0.5f;

		private float accumulated;
		private int frames;
		private float timeLeft;
		private GUIText label;

		void Start ()
		{
			label = GetComponent<GUIText> ();
			timeLeft = updateInterval;
		}

		void Update ()
		{
			timeLeft -= Time.deltaTime;
			accumulated += Time.timeScale / Time.deltaTime;
			frames++;
			if (timeLeft <= 0.0f)
			{
				if (label != null)
				{
					label.text = (accumulated / frames).ToString ("F1") + " FPS";
				}
				timeLeft = updateInterval;
				accumulated = 0.0f;
				frames = 0;
			}
		}
	}
}
