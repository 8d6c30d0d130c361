using System.Collections.Generic;

namespace Sticky.Utils.Services
{
	/// <summary>
	/// Lists the runnable services it needs while it is active.
	/// </summary>
	public interface IRunnableServiceRequestor
	{
		IEnumerable<IRunnableService> RunnableServices { get; }
	}
}
