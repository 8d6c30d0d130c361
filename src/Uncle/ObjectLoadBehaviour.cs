/*
 * Choices a Route holds for how its objects are loaded.
 */
namespace Uncle
{
	public enum ObjectLoadBehaviour { AnywhereInSpawnRadius, EdgeOfSpawnRadius, OutOfLineOfSignt }
}
