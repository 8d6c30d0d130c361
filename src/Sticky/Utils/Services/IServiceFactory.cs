namespace Sticky.Utils.Services
{
	/// <summary>
	/// Builds a service that needs more than its constructor; the locator finds factories by reflection.
	/// </summary>
	public interface IServiceFactory<T> where T : IService
	{
		T Construct(IServiceLocator serviceLocator);
	}
}
