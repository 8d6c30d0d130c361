namespace Sticky.Utils
{
	/// <summary>
	/// A value in the player's language.
	/// </summary>
	public interface LocalizedItem<T>
	{
		T Value { get; }
	}
}
