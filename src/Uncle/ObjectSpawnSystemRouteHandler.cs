using Sticky.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// Handler that monitors routes and adds them to the supplied object spawn system
	/// </summary>
	public class ObjectSpawnSystemRouteHandler : MonoBehaviour
	{
		[SerializeField]
		private ObjectSpawnSystem spawnSystem;

		/// <summary>
		/// Subscribe to events on enable
		/// </summary>
		protected void OnEnable()
		{
			// Subscribed only while enabled. Routes spawned while this is disabled are never
			// added.
			GlobalEvents.Subscribe<RouteSpawnedEvent>(OnRouteEvent, false);
		}

		/// <summary>
		/// Unsubscribe on disable
		/// </summary>
		protected void OnDisable()
		{
			GlobalEvents.Unsubscribe<RouteSpawnedEvent>(OnRouteEvent);
		}

		/// <summary>
		/// Handler for the RouteSpawnedEvent event
		/// </summary>
		/// <param name="evt">Route event</param>
		private void OnRouteEvent(RouteSpawnedEvent evt)
		{
			// Destroyed routes are removed. Any other event adds its routes, and AddRoute throws
			// on a route already present.
			if (evt.Destroyed == true)
			{
				foreach (Route route in evt.Routes)
				{
					spawnSystem.RemoveRoute(route);
				}
			}
			else
			{
				foreach (Route route in evt.Routes)
				{
					spawnSystem.AddRoute(route, CreateBounds(route));	
				}
			}
		}

		/// <summary>
		/// Function used to create bounds from a given route
		/// </summary>
		/// <param name="route">Route to create bounds for</param>
		/// <returns>Bounds of the route</returns>
		private Bounds CreateBounds(Route route)
		{
			// Starting from the first node with zero size keeps the world origin out of the
			// bounds.
			Bounds bounds = new Bounds(route.GetFirst().position, Vector3.zero);

			IEnumerable<Transform> nodes = route.Nodes;

			foreach (Transform node in nodes)
			{
				bounds.Encapsulate(node.position);
			}

			// The larger radius is used, so the bounds hold both the spawn and removal areas.
			float radius = Mathf.Max(route.Configuration.SpawnRadius, route.Configuration.RemoveRadius);

			// Expand grows the size by this amount, so each side moves by half. Twice the radius
			// adds the radius per side, with no vertical growth.
			bounds.Expand(new Vector3(radius * 2.0f, 0.0f, radius * 2.0f));

			return bounds;
		}
	}
}
