using System.Collections.Generic;
using Sticky.Utils.Services;

namespace Uncle
{
	/// <summary>
	/// Keeps the static cars of the scene by id.
	/// </summary>
	public class MultiplayerCarManager : IService
	{
		private readonly Dictionary<string, StaticVehicle> staticCars = new Dictionary<string, StaticVehicle>();

		public void RegisterStaticCar(string id, StaticVehicle vehicle)
		{
			staticCars[id] = vehicle;
		}

		public void UnregisterStaticCar(string id)
		{
			staticCars.Remove(id);
		}
	}
}
