using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// A behaviour that initializes itself at Start and tells callers when it is done.
	/// </summary>
	public abstract class Initializer : MonoBehaviour
	{
		public abstract bool Finished { get; }

		public abstract void Initialize();

		protected void Start()
		{
			Initialize();
		}
	}
}
