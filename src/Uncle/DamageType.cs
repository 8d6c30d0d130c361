/*
 * Lists the kinds of damage a DamageInfo can carry.
 */
namespace Uncle
{
	public enum DamageType { Generic, Bullet, Explosion, Collision, Fire }
}
