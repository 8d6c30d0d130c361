using System;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Reads the parameters of the page URL's query.
	/// </summary>
	public static class ParameterGetter
	{
		/// <summary>
		/// The value of that parameter in the page URL's query, else the default.
		/// </summary>
		public static string GetParameter(string name, string defaultValue)
		{
			string url = Application.absoluteURL ?? string.Empty;
			int start = url.IndexOf('?');
			if (start < 0)
				return defaultValue;

			string query = url.Substring(start + 1).Split('#')[0];
			foreach (string pair in query.Split('&'))
			{
				string[] parts = pair.Split(new[] { '=' }, 2);
				if (Uri.UnescapeDataString(parts[0]) == name)
					return parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : string.Empty;
			}
			return defaultValue;
		}
	}
}
