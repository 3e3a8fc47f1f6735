// Engine stand-in: seeded pseudo-random numbers; deterministic (fixed default seed) so runs repeat exactly.
using System;

namespace UnityEngine
{
	public static class Random
	{
		public const int DefaultSeed = 1;

		private static uint s0, s1, s2, s3;

		static Random()
		{
			InitState(DefaultSeed);
		}

		/// <summary>Restarts the sequence from the given seed.</summary>
		public static void InitState(int seed)
		{
			// Spread the seed over the xorshift128 state.
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
			if ((s0 | s1 | s2 | s3) == 0u)
				s3 = 1u;
		}

		private static uint NextUInt()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		/// <summary>A float in 0..1, both ends included.</summary>
		public static float value
		{
			get { return (NextUInt() & 0x7FFFFFu) / 8388607f; }
		}

		/// <summary>A float between min and max, both included.</summary>
		public static float Range(float min, float max)
		{
			float t = value;
			return min + (max - min) * t;
		}

		/// <summary>An int from min (included) to max (excluded); min when they are equal.</summary>
		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			if (min < max)
				return (int)(min + (long)(NextUInt() % (ulong)((long)max - min)));
			return (int)(min - (long)(NextUInt() % (ulong)((long)min - max)));
		}

		[Obsolete("Use Random.Range instead")]
		public static float RandomRange(float min, float max)
		{
			return Range(min, max);
		}

		[Obsolete("Use Random.Range instead")]
		public static int RandomRange(int min, int max)
		{
			return Range(min, max);
		}
	}
}
