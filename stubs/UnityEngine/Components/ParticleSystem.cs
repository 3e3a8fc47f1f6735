// Engine stand-in: ParticleSystem, legacy 5.x API (nothing is drawn or emitted; keeps the state the code sets and reads).
using System;

namespace UnityEngine
{
	/// <summary>
	/// A particle emitter's settings and play state. isPlaying is true from Play until Stop; a
	/// system that does not loop also ends by itself once startDelay + duration + startLifetime
	/// have passed in simulated time (Time.time). Play(true)/Stop(true) also reach the systems on
	/// the children.
	/// </summary>
	public sealed class ParticleSystem : Component
	{
		private bool enableEmissionValue = true;
		private float emissionRateValue = 10f;
		private float startDelayValue;
		private float startSizeValue = 1f;
		private float startSpeedValue = 5f;
		private float startLifetimeValue = 5f;
		private Color startColorValue = Color.white;
		private bool loopValue = true;
		private float durationValue = 5f;

		[NonSerialized] private bool playing;
		[NonSerialized] private bool paused;
		[NonSerialized] private float playStart;
		[NonSerialized] private float pausedAt;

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

		public Color startColor
		{
			get { return startColorValue; }
			set { startColorValue = value; }
		}

		public bool loop
		{
			get { return loopValue; }
			set { loopValue = value; }
		}

		/// <summary>Length of one emission cycle in seconds.</summary>
		public float duration
		{
			get { return durationValue; }
		}

		/// <summary>Seconds since Play within the current cycle.</summary>
		public float time
		{
			get
			{
				float elapsed = Elapsed();
				if (loopValue && durationValue > 0f)
				{
					return elapsed % durationValue;
				}
				return Math.Min(elapsed, durationValue);
			}
		}

		public bool isPlaying
		{
			get
			{
				if (!playing || paused)
				{
					return false;
				}
				if (!loopValue && Elapsed() >= startDelayValue + durationValue + startLifetimeValue)
				{
					playing = false;
					return false;
				}
				return true;
			}
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.PlayOne();
			}
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.playing = false;
				system.paused = false;
			}
		}

		/// <summary>Pauses this system and those on the children; Play resumes them.</summary>
		public void Pause()
		{
			foreach (ParticleSystem system in Systems(true))
			{
				if (system.playing && !system.paused)
				{
					system.pausedAt = Time.time;
					system.paused = true;
				}
			}
		}

		/// <summary>Removes all particles; there are none here.</summary>
		public void Clear()
		{
		}

		private void PlayOne()
		{
			if (playing && paused)
			{
				playStart += Time.time - pausedAt;
				paused = false;
				return;
			}
			if (playing && isPlaying)
			{
				return;
			}
			playing = true;
			paused = false;
			playStart = Time.time;
		}

		private float Elapsed()
		{
			if (!playing)
			{
				return 0f;
			}
			return (paused ? pausedAt : Time.time) - playStart;
		}

		private ParticleSystem[] Systems(bool withChildren)
		{
			if (withChildren && gameObject != null)
			{
				return GetComponentsInChildren<ParticleSystem>(true);
			}
			return new ParticleSystem[] { this };
		}
	}
}
