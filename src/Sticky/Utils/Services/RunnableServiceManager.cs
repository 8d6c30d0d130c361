using System.Collections.Generic;

namespace Sticky.Utils.Services
{
	/// <summary>
	/// Keeps the running services to the set last asked for.
	/// </summary>
	public class RunnableServiceManager
	{
		private HashSet<IRunnableService> running = new HashSet<IRunnableService>();

		/// <summary>
		/// Starts the services newly in the set and stops those no longer in it.
		/// </summary>
		public void UpdateServices(IEnumerable<IRunnableService> services)
		{
			var wanted = new HashSet<IRunnableService>(services);

			foreach (IRunnableService service in running)
			{
				if (!wanted.Contains(service))
					service.StopService();
			}

			foreach (IRunnableService service in wanted)
			{
				if (!running.Contains(service))
					service.StartService();
			}

			running = wanted;
		}
	}
}
