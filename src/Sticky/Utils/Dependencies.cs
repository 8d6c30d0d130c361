using UnityEngine;

namespace Sticky.Utils
{
	public static class Dependencies
	{
		/// <summary>
		/// The live instance of T in the scene, or null.
		/// </summary>
		public static T Get<T>() where T : Object
		{
			return Object.FindObjectOfType<T>();
		}
	}
}
