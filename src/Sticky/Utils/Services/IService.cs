namespace Sticky.Utils.Services
{
	/// <summary>
	/// A service that the <see cref="ServiceLocator"/> holds, one instance per type.
	/// </summary>
	public interface IService
	{
	}
}
