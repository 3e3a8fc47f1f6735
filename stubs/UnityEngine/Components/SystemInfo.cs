// Engine stand-in: SystemInfo (the device's facts; there is no device, so the values are settings a host may change).
namespace UnityEngine
{
	public static class SystemInfo
	{
		private static int systemMemorySizeValue = 2048;

		/// <summary>Memory in megabytes; 2048 unless a host sets another (the engine's is read-only).</summary>
		public static int systemMemorySize
		{
			get { return systemMemorySizeValue; }
			set { systemMemorySizeValue = value; }
		}
	}
}
