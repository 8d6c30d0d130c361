/*
 * Something whose unlocked state can be read but not set.
 */
namespace Uncle
{
	public interface IUnlockable
	{
		bool IsUnlocked { get; }
	}
}
