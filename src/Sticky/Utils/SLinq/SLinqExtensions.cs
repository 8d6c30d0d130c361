/*
 * Returns the first item of a sequence, or the type's default when it is empty.
 */
using System.Collections.Generic;

namespace Sticky.Utils.SLinq
{
	public static class SLinqExtensions
	{
		public static T FirstOrDefault<T>(this IEnumerable<T> source)
		{
			foreach (T item in source)
				return item;
			return default(T);
		}
	}
}
