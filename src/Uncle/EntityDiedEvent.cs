/*
 * Carries the damage record that goes with an entity's death.
 */
namespace Uncle
{
	public class EntityDiedEvent
	{
		public EntityDiedEvent(DamageInfo info)
		{
			Info = info;
		}

		public DamageInfo Info { get; private set; }
	}
}
