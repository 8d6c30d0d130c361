using System.Collections.Generic;
using Sticky.Utils;
using UnityEngine;

namespace Sticky.GameLocalizer
{
	/// <summary>
	/// Translates the keys of one sheet, and gives its images.
	/// </summary>
	public class Translator
	{
		private readonly Dictionary<string, string> dictionary;
		private readonly Dictionary<string, Texture2D> images;
		private readonly Texture2D clearTexture;

		public Translator(string sheetName, Dictionary<string, string> dictionary, Dictionary<string, Texture2D> images, Locale locale, Texture2D clearTexture)
		{
			this.sheetName = sheetName;
			this.dictionary = dictionary;
			this.images = images;
			this.locale = locale;
			this.clearTexture = clearTexture;
		}

		public string sheetName { get; private set; }

		public Locale locale { get; private set; }

		public bool HasKey(string key)
		{
			return dictionary.ContainsKey(key);
		}

		/// <summary>
		/// The key's text with each parameter's placeholder {Key} replaced; a missing key gives an error text.
		/// </summary>
		public string Translate(string key, params LocalizedParameter[] parameters)
		{
			string text;
			if (!dictionary.TryGetValue(key, out text))
				return "localization error: no key " + key + " in " + sheetName;

			foreach (LocalizedParameter parameter in parameters)
				text = text.Replace("{" + parameter.Key + "}", parameter.Value);
			return text;
		}

		/// <summary>
		/// The key's image, or the clear texture.
		/// </summary>
		public Texture2D GetTexture(string key)
		{
			Texture2D texture;
			return images.TryGetValue(key, out texture) && texture != null ? texture : clearTexture;
		}

		/// <summary>
		/// Releases the images.
		/// </summary>
		public void Clear()
		{
			foreach (Texture2D texture in images.Values)
			{
				if (texture != null && texture != clearTexture)
					Object.Destroy(texture);
			}
			images.Clear();
		}
	}
}
