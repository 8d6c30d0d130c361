using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// Finds the fence that the player can cut.
	/// </summary>
	public class PlayerCuttableFenceController : MonoBehaviour
	{
		public const string FENCE_TAG = "CuttableFence";

		[SerializeField]
		private float reach = 2.0f;

		/// <summary>
		/// The nearest fence tagged CuttableFence within the player's reach, or null.
		/// </summary>
		public GameObject GetCuttableFence()
		{
			GameObject nearest = null;
			float nearestDistance = reach * reach;
			foreach (GameObject fence in GameObject.FindGameObjectsWithTag(FENCE_TAG))
			{
				float distance = (fence.transform.position - transform.position).sqrMagnitude;
				if (distance <= nearestDistance)
				{
					nearest = fence;
					nearestDistance = distance;
				}
			}
			return nearest;
		}
	}
}
