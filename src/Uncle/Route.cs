using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// A route for spawned objects; its nodes are its child transforms, in order.
	/// </summary>
	public class Route : MonoBehaviour
	{
		[SerializeField]
		private SpawnableObjectsConfigurator configuration;

		[SerializeField]
		private ObjectLoadBehaviour loadBehaviour;

		[SerializeField]
		private ObjectUnloadBehaviour unloadBehaviour;

		[SerializeField]
		private LayerMask outOfSightLayerMask;

		private readonly List<GameObject> activeObjects = new List<GameObject>();

		public IEnumerable<Transform> Nodes
		{
			get { return transform.Cast<Transform>(); }
		}

		public SpawnableObjectsConfigurator Configuration
		{
			get { return configuration; }
		}

		public ObjectLoadBehaviour LoadBehaviour
		{
			get { return loadBehaviour; }
		}

		public ObjectUnloadBehaviour UnloadBehaviour
		{
			get { return unloadBehaviour; }
		}

		/// <summary>
		/// The layers whose colliders hide a node from the camera.
		/// </summary>
		public LayerMask OutOfSightLayerMask
		{
			get { return outOfSightLayerMask; }
		}

		public bool IsActive
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}

		/// <summary>
		/// The objects spawned on this route that are still loaded.
		/// </summary>
		public IEnumerable<GameObject> ActiveObjects
		{
			get { return activeObjects; }
		}

		public int NumActive
		{
			get { return activeObjects.Count; }
		}

		public Transform GetFirst()
		{
			return transform.childCount > 0 ? transform.GetChild(0) : null;
		}

		/// <summary>
		/// The node after the given one, or null after the last.
		/// </summary>
		public Transform GetNext(Transform node)
		{
			for (int i = 0; i < transform.childCount - 1; i++)
			{
				if (transform.GetChild(i) == node)
					return transform.GetChild(i + 1);
			}
			return null;
		}

		public void Register(GameObject obj)
		{
			activeObjects.Add(obj);
		}

		public void Unregister(GameObject obj)
		{
			activeObjects.Remove(obj);
		}

		public void UnregisterAll()
		{
			activeObjects.Clear();
		}

		protected void Start()
		{
			GlobalEvents.Invoke(new RouteSpawnedEvent(new[] { this }, false));
		}

		protected void OnDestroy()
		{
			GlobalEvents.Invoke(new RouteSpawnedEvent(new[] { this }, true));
		}
	}
}
