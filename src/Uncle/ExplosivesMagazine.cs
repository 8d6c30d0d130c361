using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// The charges loaded for the explosives.
	/// </summary>
	public class ExplosivesMagazine : MonoBehaviour
	{
		[SerializeField]
		private int ammoInClip;

		public int AmmoInClip
		{
			get { return ammoInClip; }
		}
	}
}
