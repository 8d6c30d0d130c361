using System.Collections.Generic;
using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// Hands spawn data to the components of a spawned object that take it.
	/// </summary>
	public static class ObjectInterfaceHandler
	{
		/// <summary>
		/// Implemented by scripts of spawned objects that follow their route.
		/// </summary>
		public interface IRouteData
		{
			void SetRouteData(Route route, Transform node);
		}

		/// <summary>
		/// Implemented by scripts of spawned objects that talk to their spawn system.
		/// </summary>
		public interface IObjectSpawnSystemData
		{
			void SetObjectSpawnSystemData(ObjectSpawnSystem system, Route route);
		}

		/// <summary>
		/// Implemented by scripts of spawned objects that are told before they are unloaded.
		/// </summary>
		public interface IUnloadHandler
		{
			void OnUnload();
		}

		public static void SetRouteData(GameObject obj, Route route, Transform node)
		{
			foreach (IRouteData receiver in obj.GetComponentsInChildren<IRouteData>())
				receiver.SetRouteData(route, node);
		}

		public static void SetObjectSpawnSystemData(GameObject obj, ObjectSpawnSystem system, Route route)
		{
			foreach (IObjectSpawnSystemData receiver in obj.GetComponentsInChildren<IObjectSpawnSystemData>())
				receiver.SetObjectSpawnSystemData(system, route);
		}

		public static void UnloadHandler(GameObject obj)
		{
			foreach (IUnloadHandler handler in obj.GetComponentsInChildren<IUnloadHandler>())
				handler.OnUnload();
		}

		public static void UnloadHandler(IEnumerable<GameObject> objects)
		{
			foreach (GameObject obj in objects)
				UnloadHandler(obj);
		}
	}
}
