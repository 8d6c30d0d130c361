using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// The weapons of a character, found among its children, and the one it has equipped.
	/// </summary>
	public class EntityCombatController : MonoBehaviour
	{
		[SerializeField]
		private Weapon equipedWeapon;

		public Weapon EquipedWeapon
		{
			get { return equipedWeapon; }
		}

		/// <summary>
		/// The character's weapon with that id, or null.
		/// </summary>
		public Weapon GetWeapon(int id)
		{
			foreach (Weapon weapon in GetComponentsInChildren<Weapon>())
			{
				if (weapon.Id == id)
					return weapon;
			}
			return null;
		}
	}
}
