using Sticky.Utils;

namespace Uncle
{
	/// <summary>
	/// The event component of a game character or vehicle.
	/// </summary>
	public class Entity : EventComponent
	{
	}
}
