using System.Collections.Generic;

namespace Sticky.Utils
{
	public static class MiscExtensions
	{
		/// <summary>
		/// The items of a, then those of b; a null sequence counts as empty.
		/// </summary>
		public static IEnumerable<T> Concat<T>(IEnumerable<T> a, IEnumerable<T> b)
		{
			if (a != null)
			{
				foreach (T item in a)
					yield return item;
			}

			if (b != null)
			{
				foreach (T item in b)
					yield return item;
			}
		}
	}
}
