using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// A weapon of a character, known by its id.
	/// </summary>
	public class Weapon : MonoBehaviour
	{
		[SerializeField]
		private int id;

		public int Id
		{
			get { return id; }
		}
	}
}
