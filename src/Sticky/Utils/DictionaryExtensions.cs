using System;
using System.Collections.Generic;

namespace Sticky.Utils
{
	public static class DictionaryExtensions
	{
		/// <summary>
		/// The value under the key in any case, else null.
		/// </summary>
		public static string GetValueIgnoreCase(this Dictionary<string, string> dictionary, string key)
		{
			foreach (var pair in dictionary)
			{
				if (string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase))
					return pair.Value;
			}
			return null;
		}
	}
}
