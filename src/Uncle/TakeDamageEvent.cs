/*
 * Carries the DamageInfo of a hit, fixed at construction.
 */
namespace Uncle
{
	public class TakeDamageEvent
	{
		public TakeDamageEvent(DamageInfo info)
		{
			Info = info;
		}

		public DamageInfo Info { get; private set; }
	}
}
