// Engine stand-in: ParticleSystem, legacy 5.x API (nothing is drawn or emitted; keeps the settings the code sets and reads).
namespace UnityEngine
{
	/// <summary>
	/// A particle emitter's settings. Play and Stop change nothing, as nothing is emitted.
	/// </summary>
	public sealed class ParticleSystem : Component
	{
		private bool enableEmissionValue = true;
		private float emissionRateValue = 10f;
		private float startDelayValue;
		private float startSizeValue = 1f;
		private float startSpeedValue = 5f;
		private float startLifetimeValue = 5f;

		public bool enableEmission
		{
			get { return enableEmissionValue; }
			set { enableEmissionValue = value; }
		}

		/// <summary>Particles per second.</summary>
		public float emissionRate
		{
			get { return emissionRateValue; }
			set { emissionRateValue = value; }
		}

		public float startDelay
		{
			get { return startDelayValue; }
			set { startDelayValue = value; }
		}

		public float startSize
		{
			get { return startSizeValue; }
			set { startSizeValue = value; }
		}

		public float startSpeed
		{
			get { return startSpeedValue; }
			set { startSpeedValue = value; }
		}

		/// <summary>Seconds a particle lives.</summary>
		public float startLifetime
		{
			get { return startLifetimeValue; }
			set { startLifetimeValue = value; }
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
		}
	}
}
