/*
 * Turns a loaded sheet handle into translators, reading image entries from the local file system
 * and falling back to Unity Resources when a file is absent. Load returns an empty handle at once
 * and fills it from a coroutine. The coroutine polls until the sheet is valid or has an error.
 * Each sheet then becomes one Translator, its images loaded synchronously, and the whole list
 * reaches the handle in a single BuildFrom call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;

namespace Sticky.GameLocalizer
{
	public class TranslatorLocalStorageLoader : TranslatorLoader
	{
		public TranslatorLocalStorageLoader() : base()
		{

		}

		/// <summary>
		/// The handle is unpopulated when this returns, so callers must wait on the returned
		/// coroutine or on the handle's own state before reading it.
		/// </summary>
		public override Coroutine Load(SheetHandle sheet, out TranslatorHandle handle)
		{
			handle = new TranslatorHandle();
			return StartCoroutine(LoadImpl(sheet, handle));
		}

		private IEnumerator LoadImpl(SheetHandle sheet, TranslatorHandle handle)
		{
			while (!sheet.isValid && !sheet.hasError)
			{
				yield return null;
			}

			// On a sheet error the handle is never built, so anything waiting on it keeps waiting.
			if (sheet.hasError)
			{
				Debug.LogError("Error in sheet: " + sheet.error);
			}
			else
			{
				List<Translator> trans = new List<Translator>();

				foreach (SheetHandle.Sheet sh in sheet.sheets)
				{
					Dictionary<string, Texture2D> images = new Dictionary<string, Texture2D>();
					foreach (KeyValuePair<string, string> kvp in sh.dictionary)
					{
						string translation = kvp.Value;
						// Only values recognised as images get textures; other entries stay plain
						// strings inside the Translator.
						if (TranslatorLoader.IsImage(translation))
						{
							// A missing file in both places yields null, and that null is still
							// stored under the key.
							Texture2D texture = LoadTexture(sheet.index.baseLocation, translation);
							images.Add(kvp.Key, texture);
						}
					}
					trans.Add(new Translator(sh.sheetName, sh.dictionary, images, sheet.locale, ClearTexture));
				}

				handle.BuildFrom(sheet.index, trans, sheet.locale);
			}
		}

		private Texture2D LoadTexture(string location, string translation)
		{
			Texture2D tex = null;

			string url = string.Format("{0}{1}", location, translation);
			bool fileExists = System.IO.File.Exists(url);

			if (fileExists)
			{
				byte[] bytes = System.IO.File.ReadAllBytes(url);
				tex = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				tex.LoadImage(bytes);
			}
			else
			{
				string extStr = TranslatorLoader.GetImageExtension(translation);
				url = url.Substring(0, url.Length - extStr.Length);
				// Resources fallback: take "a/b/img/x.png" with a ".png" extension, which becomes
				// "a/b/img/x". Its tail from the last slash, "/x", is appended to ResourcesURL cut
				// at its last slash, so "Loc/index" gives "Loc/x".
				url = Configuration.ResourcesURL.Substring(0, Configuration.ResourcesURL.LastIndexOf("/")) + url.Remove(0, url.LastIndexOf("/"));
				tex = Resources.Load(url) as Texture2D;
			}
			if (tex != null)
			{
				// The texture is named after the base location, not the key.
				tex.name = location;
			}

			return tex;
		}


		public static TranslatorLoader Create()
		{
			GameObject go = new GameObject("TranslatorLocalStorageLoader");
			DontDestroyOnLoad(go);
			return go.AddComponent<TranslatorLocalStorageLoader>();
		}
	}
}
