using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// Tells whether the device counts as low end.
	/// </summary>
	public static class LowEndDetection
	{
		/// <summary>
		/// Devices with less memory than this, in megabytes, are low end.
		/// </summary>
		public const int MEMORY_THRESHOLD = 1024;

		public static bool IsLowEnd
		{
			get { return SystemInfo.systemMemorySize < MEMORY_THRESHOLD; }
		}
	}
}
