/*
 * Wraps Object.Instantiate; the one-argument form returns null for a missing original instead of
 * trying to copy it.
 */
using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// Instantiates objects in the running scene.
	/// </summary>
	public static class ContextService
	{
		public static Object Instantiate(Object original)
		{
			return original == null ? null : Object.Instantiate(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Object.Instantiate(original, position, rotation);
		}
	}
}
