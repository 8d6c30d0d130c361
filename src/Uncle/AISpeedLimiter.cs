using UnityEngine;
using Sticky.Utils;

namespace Uncle
{
	/// <summary>
	/// Script to change the blowoff of Cars
	/// </summary>
	public class AISpeedLimiter : MonoBehaviour
	{
		/// <summary>
		/// The blowoff to set the cars to
		/// </summary>
		[SerializeField]
		private AnimationCurve torque;

		/// <summary>
		/// Called by AISpeedLimiterInternal when a collider enters the trigger.
		/// </summary>
		public void Enter(Collider collider)
		{
			// Searching parents lets colliders on a car's child objects reach its EventComponent.
			// Colliders with none are ignored.
			var component = collider.GetComponentInParent<EventComponent>();

			if(component != null)
			{
				// The same curve is sent on entry (true) and exit (false).
				component.Invoke(new AISpeedLimiterEvent(torque, true));
			}
		}

		public void Exit(Collider collider)
		{
			var component = collider.GetComponentInParent<EventComponent>();

			if(component != null)
			{
				component.Invoke(new AISpeedLimiterEvent(torque, false));
			}
		}
	}

	/// <summary>
	/// Event class for setting the max speed of the cars
	/// </summary>
	public class AISpeedLimiterEvent
	{
		/// <summary>
		/// Constructor to set the torque and state
		/// </summary>
		/// <param name="torque">The blowoff to use.</param>
		/// <param name="state">State of the script. True is enabled.</param>
		public AISpeedLimiterEvent(AnimationCurve torque, bool state)
		{
			this.Torque = torque;
			this.State = state;
		}

		/// <summary>
		/// Gets the torque.
		/// </summary>
		/// <value>The torque.</value>
		public AnimationCurve Torque
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="Uncle.AISpeedLimiterEvent"/> limiter state is enabled.
		/// </summary>
		/// <value><c>true</c> if state; otherwise, <c>false</c>.</value>
		public bool State
		{
			get;
			private set;
		}
	}
}
