using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// A settings asset of which there is one, loaded from Resources under its type's name on first use.
	/// </summary>
	public abstract class ScriptableObjectBase<T> : ScriptableObject where T : ScriptableObjectBase<T>
	{
		private static T loaded;

		protected static T instance
		{
			get
			{
				if (loaded == null)
					loaded = Resources.Load<T>(typeof(T).Name);
				return loaded;
			}
		}
	}
}
