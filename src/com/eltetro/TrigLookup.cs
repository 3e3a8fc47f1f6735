using UnityEngine;

namespace com.eltetro
{
	/// <summary>
	/// Trigonometric functions based on pre-calculated tables. Consistent up to 1024 samples/revolution.
	/// </summary>
	public static class TrigLookup
	{
		
		private const int Detail = 1024;
		private const float Pipi = 2*Mathf.PI;
		private const float ToIndex = Detail/Pipi;
		private static float[] _sinLookup;
		private static float[] _cosLookup;
		
		static TrigLookup()
		{
			InitOnce(); //static initialization needed since Awake() doesn't reliably get called in another object to set up TrigLookup
		}
		
		private static void InitOnce()
		{
			// Tables hold Detail+1 samples, covering both 0 and a full turn of 2π.
			_sinLookup = new float[Detail+1];
			_cosLookup = new float[Detail+1];
			
			for(int i=0;i<=Detail;i++)
			{
				_sinLookup[i] = Mathf.Sin(Pipi * i / Detail);
				_cosLookup[i] = Mathf.Cos(Pipi * i / Detail);
			}
		}
		
		
		/// <summary>
		/// Calling this forces the static constructor to run, so the tables are built before the
		/// first Sin or Cos call.
		/// </summary>
		public static void Init() {} //just a placeholder to call the constructor somewhere
		
		
		/// <param name="phase">angle in radian</param>
		/// <returns>
		/// A <see cref="System.Single"/>
		/// </returns>
		public static float Sin(float phase)
		{
			// Wraps into [0, 2π); for example -π/2 becomes 3π/2, which maps to index 768.
			phase %= Pipi;
			if(phase<0) phase = Pipi+phase;
			
			// Flooring returns the sample at or below the phase, in steps of 2π/1024 ≈ 0.0061
			// radians.
			return _sinLookup[Mathf.FloorToInt(ToIndex*phase)];
		}
		
		/// <param name="phase">angle in radian</param>
		/// <returns>
		/// A <see cref="System.Single"/>
		/// </returns>
		public static float Cos(float phase)
		{	
			phase %= Pipi;
			if(phase<0) phase = Pipi+phase;
			
			return _cosLookup[Mathf.FloorToInt(ToIndex*phase)];
		}
	}
}
