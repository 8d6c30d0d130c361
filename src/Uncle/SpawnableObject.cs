using System;
using Sticky.Utils;

namespace Uncle
{
	/// <summary>
	/// This class holds the configuration information for a spawnable object.
	/// </summary>
	[Serializable]
	public class SpawnableObject
	{
		/// <summary>
		/// The type of object for spawning
		/// </summary>
		[WeakResource(typeof(UnityEngine.GameObject))]
		[UnityEngine.SerializeField]
		private string type;

		/// <summary>
		/// The weight the object spawns at when other objects contain weight information
		/// </summary>
		[UnityEngine.SerializeField]
		private int weight;

		/// <summary>
		/// Accesses the type of object that will spawn
		/// </summary>
		public string Type
		{
			// Resource name, loaded through ResourceHandle each time an object of this kind
			// spawns.
			get { return type; }
		}

		/// <summary>
		/// Accesses the weight of the object that will spawn
		/// </summary>
		public int Weight
		{
			// Only WeightedRandom reads this, against a roll from 0 to 99. Rolls past the running
			// total select nothing and are retried.
			get { return weight; }
		}
	}
}
