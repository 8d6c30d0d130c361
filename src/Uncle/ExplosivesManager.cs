using System.Collections.Generic;
using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// Explosives that are placed, up to a number at a time, and detonated.
	/// </summary>
	public class ExplosivesManager : Weapon
	{
		[SerializeField]
		private int maxPlaced = 1;

		[SerializeField]
		private List<GameObject> placedCharges;

		private int NumPlaced
		{
			get { return placedCharges.FindAll(charge => charge != null).Count; }
		}

		/// <summary>
		/// The explosives can be equipped while there is a charge to place or one to detonate.
		/// </summary>
		public bool CanEquip()
		{
			ExplosivesMagazine magazine = GetComponent<ExplosivesMagazine>();
			return (magazine != null && magazine.AmmoInClip > 0) || NumPlaced > 0;
		}

		public bool CanPlace()
		{
			return NumPlaced < maxPlaced;
		}

		public bool CanDetonate()
		{
			return NumPlaced > 0;
		}
	}
}
