using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Carries the event dispatcher of its GameObject.
	/// </summary>
	public class EventComponent : MonoBehaviour
	{
		private EventDispatcher events;

		public EventDispatcher Events
		{
			get
			{
				if (events == null)
					events = new EventDispatcher(name);
				return events;
			}
		}

		public void Invoke<T>(T evt)
		{
			Events.Invoke(evt);
		}
	}
}
