/*
 * The three conditions for spawning, kept as named values.
 */
namespace Uncle
{
	public enum SpawnCondition { All, Density, TargetCount }
}
