using UnityEngine;

namespace Uncle
{
	public static class EntityUtils
	{
		/// <summary>
		/// The entity of the GameObject tagged Player, or null.
		/// </summary>
		public static Entity GetLocalPlayer()
		{
			GameObject player = GameObject.FindWithTag("Player");
			return player != null ? player.GetComponent<Entity>() : null;
		}
	}
}
