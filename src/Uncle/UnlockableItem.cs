/*
 * Items UnlockableService checks, saved under keys like unlocked_LaserCutter.
 */
namespace Uncle
{
	public enum UnlockableItem { LaserCutter }
}
