/*
 * The three spawn orders: sequence, weighted random or random.
 */
namespace Uncle
{
	public enum SpawnOrder { Sequence, WeightedRandom, Random }
}
