using Sticky.Utils;
using UnityEngine;

namespace Sticky.GameLocalizer
{
	/// <summary>
	/// Builds the translators of loaded sheets.
	/// </summary>
	public abstract class TranslatorLoader : MonoBehaviour
	{
		private static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };

		public abstract Coroutine Load(SheetHandle sheet, out TranslatorHandle handle);

		/// <summary>
		/// The blank texture a translator gives for a key without an image.
		/// </summary>
		protected Texture2D ClearTexture
		{
			get { return Imaging.clearTexture; }
		}

		/// <summary>
		/// Whether the text names an image file.
		/// </summary>
		public static bool IsImage(string text)
		{
			return GetImageExtension(text) != null;
		}

		/// <summary>
		/// The image extension that ends the text, with its dot, or null.
		/// </summary>
		public static string GetImageExtension(string text)
		{
			foreach (string extension in imageExtensions)
			{
				if (text.ToCachedLower().EndsWith(extension))
					return text.Substring(text.Length - extension.Length);
			}
			return null;
		}
	}
}
