using System.Collections.Generic;
using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// Scriptable object for configuring a spawn route of objects
	/// </summary>
	public class SpawnableObjectsConfigurator : ScriptableObject
	{
		/// <summary>
		/// List of spawnable objects
		/// </summary>
		[SerializeField]
		private SpawnableObject[] spawnableObjects;

		/// <summary>
		/// The order of how these objects will spawn along the route
		/// </summary>
		[SerializeField]
		private SpawnOrder spawnOrder;

		/// <summary>
		/// The condition that determines if the object spawns or not
		/// </summary>
		[UnityEngine.SerializeField]
		private SpawnCondition spawnCondition;

		/// <summary>
		/// Density used on devices that are low end
		/// </summary>
		[SerializeField]
		private float lowEndDensity;

		/// <summary>
		/// Density for the minimum distance between instances that spawn on the route
		/// </summary>
		[SerializeField]
		private float density;

		/// <summary>
		/// The target amount of objects to be spawned
		/// </summary>
		[SerializeField]
		private int targetCount;

		/// <summary>
		/// The radius where the objects will spawn
		/// </summary>
		[SerializeField]
		private float spawnRadius;

		/// <summary>
		/// The radius where the objects will be removed
		/// </summary>
		[SerializeField]
		private float removeRadius;

		/// <summary>
		/// Should this spawn object be allowed to spawn behind the player
		/// </summary>
		[SerializeField]
		private bool allowAwayFromPlayer;

		/// <summary>
		/// Accesses the spawnable objects
		/// </summary>
		public SpawnableObject[] Spawnable
		{
			// The array order is the spawn order for Sequence. An empty array stops Sequence
			// spawning entirely.
			get { return spawnableObjects; }
		}

		/// <summary>
		/// Accesses the spawn order of the objects on the route
		/// </summary>
		public SpawnOrder SpawnOrder
		{
			get { return spawnOrder; }
		}

		/// <summary>
		/// Accesses the spawn condition
		/// </summary>
		public SpawnCondition SpawnCondition
		{
			get { return spawnCondition; }
		}

		/// <summary>
		/// Accesses the spawn distance
		/// </summary>
		public float Density
		{
			get 
			{
				// The low-end value replaces density completely and is checked on every read.
				if (LowEndDetection.IsLowEnd == true)
				{
					return lowEndDensity;
				}

				return density;
			}
		}

		/// <summary>
		/// Accesses the target count of objects for the route to spawn
		/// </summary>
		public int TargetCount
		{
			// Only the TargetCount spawn condition reads this.
			get { return targetCount; }
		}

		/// <summary>
		/// Accesses the radius where objects will spawn
		/// </summary>
		public float SpawnRadius
		{
			// Used squared in distance checks, and also to size the route bounds.
			get { return spawnRadius; }
		}

		/// <summary>
		/// Accesses the radius where objects are removed
		/// </summary>
		public float RemoveRadius
		{
			// Must exceed SpawnRadius for EdgeOfSpawnRadius to load anything. Objects beyond it
			// are unloaded.
			get { return removeRadius; }
		}

		/// <summary>
		/// Accesses the number of spawnable objects
		/// </summary>
		public int NumSpawnableObjects
		{
			get { return spawnableObjects.Length; }
		}

		/// <summary>
		/// Accesses if this object is allowed to spawn behind the player
		/// </summary>
		public bool AllowAwayFromPlayer
		{
			// When false, objects spawn only where the camera lies ahead along the route's
			// direction of travel.
			get { return allowAwayFromPlayer; }
		}
	}
}
