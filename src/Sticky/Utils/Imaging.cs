/*
 * Builds one transparent 1x1 texture on first use and reuses it; a destroyed texture compares
 * equal to null and is rebuilt.
 */
using UnityEngine;

namespace Sticky.Utils
{
	public static class Imaging
	{
		private static Texture2D clear;

		/// <summary>
		/// A transparent 1x1 texture.
		/// </summary>
		public static Texture2D clearTexture
		{
			get
			{
				if (clear == null)
				{
					clear = new Texture2D(1, 1, TextureFormat.ARGB32, false);
					clear.SetPixel(0, 0, Color.clear);
					clear.Apply();
				}
				return clear;
			}
		}
	}
}
