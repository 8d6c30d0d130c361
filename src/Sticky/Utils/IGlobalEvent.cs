namespace Sticky.Utils
{
	/// <summary>
	/// Marks an event that goes through <see cref="GlobalEvents"/>.
	/// </summary>
	public interface IGlobalEvent
	{
	}
}
