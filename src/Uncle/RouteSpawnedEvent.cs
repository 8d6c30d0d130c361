using System.Collections.Generic;
using Sticky.Utils;

namespace Uncle
{
	/// <summary>
	/// Raised when routes come into the scene, and with Destroyed when they leave it.
	/// </summary>
	public class RouteSpawnedEvent : IGlobalEvent
	{
		public RouteSpawnedEvent(IEnumerable<Route> routes, bool destroyed)
		{
			Routes = routes;
			Destroyed = destroyed;
		}

		public IEnumerable<Route> Routes { get; private set; }

		public bool Destroyed { get; private set; }
	}
}
