using System.Collections.Generic;

namespace Sticky.Utils
{
	public static class StringExtensions
	{
		private static readonly Dictionary<string, string> lowered = new Dictionary<string, string>();

		/// <summary>
		/// The lower-cased text, kept so that a text is lowered only once.
		/// </summary>
		public static string ToCachedLower(this string text)
		{
			string lower;
			if (!lowered.TryGetValue(text, out lower))
			{
				lower = text.ToLowerInvariant();
				lowered[text] = lower;
			}
			return lower;
		}
	}
}
