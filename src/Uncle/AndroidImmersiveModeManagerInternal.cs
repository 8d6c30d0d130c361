using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// Hides the device's system bars.
	/// </summary>
	public static class AndroidImmersiveModeManagerInternal
	{
		public static void DisableUI()
		{
			Screen.fullScreen = true;
		}
	}
}
