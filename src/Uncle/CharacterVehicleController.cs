using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// The vehicle a character sits in, and those it can get into.
	/// </summary>
	public class CharacterVehicleController : MonoBehaviour
	{
		public const string VEHICLE_TAG = "Vehicle";

		[SerializeField]
		private float reach = 3.0f;

		[SerializeField]
		private GameObject currentVehicle;

		/// <summary>
		/// A character on foot can enter a vehicle tagged Vehicle within its reach.
		/// </summary>
		public bool CanEnterVehicle()
		{
			if (currentVehicle != null)
				return false;

			foreach (GameObject vehicle in GameObject.FindGameObjectsWithTag(VEHICLE_TAG))
			{
				if ((vehicle.transform.position - transform.position).sqrMagnitude <= reach * reach)
					return true;
			}
			return false;
		}

		public bool CanExitVehicle()
		{
			return currentVehicle != null;
		}
	}
}
