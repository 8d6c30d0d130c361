using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// Internal collider for the speedlimiter.  This is used to relay the message to the external speed limiter
	/// </summary>
	public class AISpeedLimiterInternal : MonoBehaviour
	{
		/// <summary>
		/// Reference to the speedlimiter
		/// </summary>
		[SerializeField]
		private AISpeedLimiter speedLimiter;

		/// <summary>
		/// OnTriggerEnter Unity event
		/// </summary>
		/// <param name="collider">Collider colliding with the event</param>
		protected void OnTriggerEnter(Collider collider)
		{
			// The trigger collider can sit on a different object than the limiter that holds the
			// curve.
			speedLimiter.Enter(collider);
		}

		/// <summary>
		/// OnTriggerExit Unity event
		/// </summary>
		/// <param name="collider">Collider exiting with the event</param>
		protected void OnTriggerExit(Collider collider)
		{		
			// Each collider of a car sends its own enter and exit, so one car can send several of
			// each.
			speedLimiter.Exit(collider);
		}
	}
}
