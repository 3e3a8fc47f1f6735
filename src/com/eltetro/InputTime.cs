/*
 * Tracks a frame delta that ignores Time.timeScale. Init sets the starting point, and Update must
 * then run once per frame. When timeScale is below 0.001, the delta is real elapsed time capped at
 * 0.0666667 s. Otherwise Time.deltaTime is divided by timeScale, so 0.01 at scale 0.5 gives 0.02.
 */
using UnityEngine;

namespace com.eltetro
{
	public class InputTime
	{
		private double lastRealTime;
		private float _deltaTime = 0.01666667f;

		public InputTime()
		{
		}

		public void Init()
		{
			this.lastRealTime = (double)Time.realtimeSinceStartup;
			this._deltaTime = Time.maximumDeltaTime;
		}

		public void Update()
		{
			float realtimeSinceStartup = Time.realtimeSinceStartup;

			if ((double)Time.timeScale < 0.00100000004749745)
			{
				this._deltaTime = Mathf.Min(0.0666666701f, (float)((double)realtimeSinceStartup - this.lastRealTime));
			}
			else
			{
				this._deltaTime = Time.deltaTime / Time.timeScale;
			}

			this.lastRealTime = (double)realtimeSinceStartup;
		}

		public float deltaTime
		{
			get
			{
				return this._deltaTime;
			}
		}
	}
}
