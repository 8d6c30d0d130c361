/*
 * Records one hit as data that is set once: the entity that dealt it, the entity that took it, the
 * kind and amount of damage, and the world position and direction.
 */
using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// Who damaged whom, how, how much and where.
	/// </summary>
	public class DamageInfo
	{
		public DamageInfo(Entity offender, Entity victim, DamageType type, float amount, Vector3 position, Vector3 direction)
		{
			Offender = offender;
			Victim = victim;
			Type = type;
			Amount = amount;
			Position = position;
			Direction = direction;
		}

		public Entity Offender { get; private set; }

		public Entity Victim { get; private set; }

		public DamageType Type { get; private set; }

		public float Amount { get; private set; }

		public Vector3 Position { get; private set; }

		public Vector3 Direction { get; private set; }
	}
}
