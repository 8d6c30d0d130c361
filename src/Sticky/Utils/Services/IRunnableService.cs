namespace Sticky.Utils.Services
{
	/// <summary>
	/// A service that runs only while the flow asks for it.
	/// </summary>
	public interface IRunnableService : IService
	{
		void StartService();

		void StopService();
	}
}
