using Sticky.Utils;
using Sticky.Utils.Swizzle;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// Object spawn system based on routes 
	/// </summary>
	public class ObjectSpawnSystem : MonoBehaviour
	{
		/// <summary>
		/// Minimum spacing for SpawnCondition.All, in world units. It is compared squared, so 2
		/// becomes 4.
		/// </summary>
		private const float SPAWN_SETTING_ALL_MIN_DISTANCE = 2.0f;
		/// <summary>
		/// Caps the picks per spawn attempt, so a configuration that never yields an object costs
		/// at most 15 tries.
		/// </summary>
		private const int SPAWN_TARGET_RANDOM_MAX_CYCLES = 15;
		/// <summary>
		/// Number of routes refreshed per LateUpdate. With 10 routes, each one is refreshed every 5
		/// frames.
		/// </summary>
		private const int ROUTE_UPDATES_PER_FRAME = 2;

		/// <summary>
		/// Internal reference to the routes and their bounds
		/// </summary>
		private Dictionary<Route, Bounds> routes;

		/// <summary>
		/// Cached reference to the camera position so we don't call into Unity more than once per frame
		/// </summary>
		private Vector3 cameraPosition;

		/// <summary>
		/// First route in the round-robin window for the next frame. It may pass routes.Count and
		/// is wrapped to 0 at the start of LateUpdate.
		/// </summary>
		private int currentRouteIndex;

		/// <summary>
		/// Perform initialziation tasks
		/// </summary>
		protected void Awake()
		{
			routes = new Dictionary<Route, Bounds>();

			cameraPosition = Camera.main.transform.position.x0z();
		}

		/// <summary>
		/// Update routes once per frame
		/// </summary>
		protected void LateUpdate()
		{
			cameraPosition = Camera.main.transform.position.x0z();

			int index = 0;
			
			// The wrap also covers routes removed since the last frame, which shrink Count below
			// the stored index.
			if (currentRouteIndex >= routes.Count)
			{
				currentRouteIndex = 0;
			}

			// The round-robin relies on the key order staying the same between frames. Adding or
			// removing a route can shift which routes fall in the window.
			foreach (Route route in routes.Keys) 
			{
				if (index < currentRouteIndex)
				{
					index += 1;
				}
				else
				{
					index += 1;

					// Unloading first lowers NumActive, so TargetCount and Sequence routes can
					// refill in the same pass.
					UnloadObjectsOnRoute(route);
					LoadObjectsOnRoute(route);

					// Stops after ROUTE_UPDATES_PER_FRAME routes. With currentRouteIndex 4, routes
					// 4 and 5 are processed.
					if (index >= currentRouteIndex + ROUTE_UPDATES_PER_FRAME)
					{
						break;
					}
				}
			}

			currentRouteIndex += ROUTE_UPDATES_PER_FRAME;
		}

		/// <summary>
		/// Draw the bounds of each of the routes for debug
		/// </summary>
		protected void OnDrawGizmosSelected()
		{
			// routes only exists once Awake has run, so gizmos are drawn only in play mode.
			if (Application.isPlaying)
			{
				Gizmos.color = Color.green;

				foreach (Bounds bounds in routes.Values)
				{
					Gizmos.DrawWireCube(bounds.center, bounds.size);
				}
			}
		}

		/// <summary>
		/// Adds the route to the system for object spawning
		/// </summary>
		/// <param name="route">Route to spawn in</param>
		/// <param name="bounds">Bounds of the route</param>
		public void AddRoute(Route route, Bounds bounds)
		{
			// Dictionary.Add throws on a route that is already added.
			routes.Add(route, bounds);

			// Populates the new route at once instead of waiting for its round-robin turn.
			UnloadObjectsOnRoute(route);
			LoadObjectsOnRoute(route);
		}

		/// <summary>
		/// Removes the route from the system
		/// </summary>
		/// <param name="route">Route to remove from the system</param>
		public void RemoveRoute(Route route)
		{
			// The objects are destroyed while the route is still known, and only then is it
			// dropped.
			UnloadObjects(route);

			routes.Remove(route);
		}

		/// <summary>
		/// Loads all of the objects on the route and places them at valid nodes
		/// </summary>
		/// <param name="route">Route to load objects on</param>
		private void LoadObjectsOnRoute(Route route)
		{
			IEnumerable<Transform> nodes = route.Nodes;

			foreach (Transform node in nodes)
			{
				// All distances are compared squared, which avoids square roots.
				float distance = (cameraPosition - node.position).sqrMagnitude;

				if (route.LoadBehaviour == ObjectLoadBehaviour.AnywhereInSpawnRadius)
				{
					float spawnDistance = route.Configuration.SpawnRadius * route.Configuration.SpawnRadius;

					if (distance <= spawnDistance)
					{
						LoadObject(route, node);
					}
				}
				else if (route.LoadBehaviour == ObjectLoadBehaviour.EdgeOfSpawnRadius)
				{
					float spawnDistance = route.Configuration.SpawnRadius * route.Configuration.SpawnRadius;
					float removeDistance = route.Configuration.RemoveRadius * route.Configuration.RemoveRadius;

					// A ring between the two radii, e.g. spawn 50 and remove 60 gives 2500 <= d² <
					// 3600. If RemoveRadius <= SpawnRadius, nothing loads.
					if (distance >= spawnDistance && distance < removeDistance)
					{
						LoadObject(route, node);
					}
				}
				else if (route.LoadBehaviour == ObjectLoadBehaviour.OutOfLineOfSignt)
				{
					float spawnDistance = route.Configuration.SpawnRadius * route.Configuration.SpawnRadius;

					if (distance < spawnDistance)
					{
						// Linecast returns true when something on the mask lies between the camera
						// and the node, so objects appear only behind cover.
						if (Physics.Linecast(cameraPosition, node.position, route.OutOfSightLayerMask) == true)
						{
							LoadObject(route, node);
						}
					}
				}
			}
		}

		/// <summary>
		/// Loads an object on the specified route, at the specified node. The object will replace any currently spawned object at the node.
		/// </summary>
		/// <param name="route">Route to load object on</param>
		/// <param name="node">Node to place object on</param>
		/// <returns>Returns true if an object was created</returns>
		private bool LoadObject(Route route, Transform node)
		{
			if (CanSpawnAt(route, node) == false)
			{
				return false;
			}

			GameObject obj = GetSpawnedObject(route, node);

			if (obj == null)
			{
				return false;
			}
			
			obj.transform.position = node.position;
			obj.transform.rotation = node.rotation;

			// Route and spawn-system data are set before Register, so the object is complete once
			// it counts as active.
			ObjectInterfaceHandler.SetRouteData(obj, route, node);
			ObjectInterfaceHandler.SetObjectSpawnSystemData(obj, this, route);

			// Adds the object to the route's active objects, which NumActive counts.
			route.Register(obj);

			return true;
		}

		/// <summary>
		/// Unloads the objects on the specified route. The specific object(s) that are unloaded vary on the route's unload behaviour.
		/// </summary>
		/// <param name="route">Route to unload objects on</param>
		private void UnloadObjectsOnRoute(Route route)
		{
			if (route.UnloadBehaviour == ObjectUnloadBehaviour.RouteBased)
			{
				// Bounds.SqrDistance is 0 inside the bounds. The whole route unloads only once the
				// camera is farther than RemoveRadius outside them.
				float distance = routes[route].SqrDistance(cameraPosition);
				float removeDistance = route.Configuration.RemoveRadius * route.Configuration.RemoveRadius;

				if (distance > removeDistance)
				{
					UnloadObjects(route);
				}
			}
			else if (route.UnloadBehaviour == ObjectUnloadBehaviour.ObjectBased)
			{
				// Iterates over a copy because UnloadObject unregisters from ActiveObjects during
				// the loop.
				IEnumerable<GameObject> activeObjects = new List<GameObject>(route.ActiveObjects);


				foreach (GameObject obj in activeObjects)
				{
					float distance = (cameraPosition - obj.transform.position.x0z()).sqrMagnitude;
					float removeDistance = route.Configuration.RemoveRadius * route.Configuration.RemoveRadius;

					if (distance > removeDistance)
					{
						UnloadObject(route, obj);
					}
				}
			}
		}

		/// <summary>
		/// Unloads all the active objects on the specified route
		/// </summary>
		/// <param name="route">Route to unload</param>
		private void UnloadObjects(Route route)
		{
			if (route.NumActive > 0)
			{
				// Handlers are told before the objects are destroyed.
				ObjectInterfaceHandler.UnloadHandler(route.ActiveObjects);

				foreach (GameObject go in route.ActiveObjects)
				{
					Destroy(go);
				}

				route.UnregisterAll();
			}
		}

		/// <summary>
		/// Unloads the specified object
		/// </summary>
		/// <param name="obj">Object to unload</param>
		public void UnloadObject(Route route, GameObject obj)
		{
			// Objects that are not active on this route are ignored and never destroyed here.
			bool found = false;

			foreach (GameObject go in route.ActiveObjects)
			{
				if (go == obj)
				{
					found = true;
				}
			}

			if (found == false)
			{
				return;
			}

			ObjectInterfaceHandler.UnloadHandler(obj);

			// Destroy takes effect at the end of the frame, so unregistering after it still sees a
			// live object.
			Destroy(obj);

			route.Unregister(obj);
		}

		/// <summary>
		/// Gets a spawned object from the route
		/// </summary>
		/// <param name="route">Route to get object from</param>
		/// <returns>Object spawned from the route</returns>
		private GameObject GetSpawnedObject(Route route, Transform node)
		{
			// An unhandled SpawnOrder returns null, and no object spawns.
			switch (route.Configuration.SpawnOrder)
			{
				case SpawnOrder.Sequence:
				{
					return GetSequenceObject(route, route);
				}

				case SpawnOrder.WeightedRandom:
				{
					return GetWeightedRandomObject(route, route);
				}

				case SpawnOrder.Random:
				{
					return GetRandomObject(route, route);
				}
			}

			return null;
		}

		/// <summary>
		/// Get an object for a sequence spawn
		/// </summary>
		/// <param name="route">Route to get </param>
		/// <param name="context">Context information</param>
		/// <returns>Game object created from the route</returns>
		private GameObject GetSequenceObject(Route route, UnityEngine.Object context)
		{
			// The n-th active object takes the n-th entry. With 3 entries, entries 0, 1 and 2
			// spawn, then nothing more.
			if (route.NumActive >= route.Configuration.NumSpawnableObjects)
			{
				return null;
			}

			string asset = route.Configuration.Spawnable[route.NumActive].Type;

			return GetObject(asset, context);
		}

		/// <summary>
		/// Gets an random object based on weight
		/// </summary>
		/// <param name="route">Route holing the objects</param>
		/// <param name="context">Context information</param>
		/// <returns>Random game object from the route</returns>
		private GameObject GetWeightedRandomObject(Route route, UnityEngine.Object context)
		{
			// We cap this to a max iteration count so that broken configurationets do not incapacitate the application
			for (int cycle = 0; cycle < SPAWN_TARGET_RANDOM_MAX_CYCLES; cycle++)
			{
				SpawnableObject selected = null;
				// The integer Range gives 0 to 99. With weights 30 and 70, rolls 0–29 pick the
				// first and 30–99 pick the second, after 30 is subtracted.
				int random = UnityEngine.Random.Range(0, 100);

				// We move through the range subtracting the weight each iteration
				// Once we find the section of the range we're in, we've got the random object
				foreach (SpawnableObject spawn in route.Configuration.Spawnable)
				{
					if (random < spawn.Weight)
					{
						selected = spawn;
						break;
					}
					else
					{
						random -= spawn.Weight;
					}
				}

				// The roll fell past the running total of weights. Roll again.
				if (selected == null)
				{
					continue;
				}

				GameObject obj = GetObject(selected.Type, context);

				if (obj != null)
				{
					return obj;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets random object from list
		/// </summary>
		/// <param name="route">Route holding the objects</param>
		/// <param name="context">Context information</param>
		/// <returns>Random game object from the route</returns>
		private GameObject GetRandomObject(Route route, UnityEngine.Object context)
		{
			// We cap this to a max iteration count so that broken configurationets do not incapacitate the application
			for (int cycle = 0; cycle < SPAWN_TARGET_RANDOM_MAX_CYCLES; cycle++)
			{
				// The integer Range excludes the upper bound. At least one entry is required,
				// because index 0 is read even when the array is empty.
				int index = UnityEngine.Random.Range(0, route.Configuration.NumSpawnableObjects);

				string asset = route.Configuration.Spawnable[index].Type;

				GameObject obj = GetObject(asset, context);

				if (obj != null)
				{
					return obj;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets an object given its type and context information used for debugging
		/// </summary>
		/// <param name="type">Type of object to get</param>
		/// <param name="context">Context information used for debugging</param>
		/// <returns>Game object created from type</returns>
		private GameObject GetObject(string type, UnityEngine.Object context)
		{
            return ContextService.Instantiate(ResourceHandle.Load<GameObject>(type).Value) as GameObject;
		}

		/// <summary>
		/// Determines if an object can be spawned at the specified node based on the route configuration
		/// </summary>
		/// <param name="route">Route the node is on</param>
		/// <param name="node">Node to check if object can be spawned</param>
		/// <returns>True if object can spawn on node, false otherwise</returns>
		private bool CanSpawnAt(Route route, Transform node)
		{
			// Inactive routes never spawn.
			if (route.IsActive == false)
			{
				return false;
			}

			if (route.Configuration.AllowAwayFromPlayer == false)
			{
				// The last node has no next node, so it is never used when spawning away from the
				// player is disallowed.
				Transform next = route.GetNext(node);

				if (next == null)
				{
					return false;
				}

				Vector3 directionOfTravel = (next.position - node.position);
				Vector3 directionFromPlayer = (Camera.main.transform.position - node.position); 

				// A dot of 0.5 or more means the camera lies within 60° of the direction of travel
				// seen from the node, so the object moves toward the camera.
				if (Vector3.Dot(directionOfTravel.normalized, directionFromPlayer.normalized) < 0.5f)
				{
					return false;
				}
			}

			switch (route.Configuration.SpawnCondition)
			{
				case SpawnCondition.All:
				{
					// All still keeps objects at least SPAWN_SETTING_ALL_MIN_DISTANCE apart.
					return !IsObjectNearby(node.position, SPAWN_SETTING_ALL_MIN_DISTANCE);
				}

				case SpawnCondition.Density:
				{
					// Density is a minimum distance, and on low-end devices it is the low-end
					// value.
					return !IsObjectNearby(node.position, route.Configuration.Density);
				}

				case SpawnCondition.TargetCount:
				{
					// Limits the active objects per route, regardless of how far apart they are.
					return route.NumActive < route.Configuration.TargetCount;
				}
			}

			// An unhandled condition never spawns.
			return false;
		}

		/// <summary>
		/// Determines if another spawned object is within the minimum distance
		/// </summary>
		/// <param name="position">Position to check against</param>
		/// <param name="minDistance">Minimum distance away another object must be</param>
		/// <returns>True if the object is too close, false otherwise</returns>
		private bool IsObjectNearby(Vector3 position, float minDistance)
		{
			// Only routes whose bounds contain the position are searched. Objects on other,
			// overlapping routes count as nearby too.
			foreach (KeyValuePair<Route, Bounds> route in routes)
			{
				if (route.Value.Contains(position) == false)
				{
					continue;
				}

				foreach (GameObject go in route.Key.ActiveObjects)
				{
					var to = go.transform.position.x0z() - position.x0z();
					var distance = to.sqrMagnitude;
					
					if (distance < minDistance * minDistance)
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
