using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sticky.GameLocalizer
{
	public class TranslatorWebLoader : TranslatorLoader
	{
		/// <summary>
		/// Lazily created singleton returned by Create.
		/// </summary>
		private static TranslatorWebLoader referenceObject;

		public TranslatorWebLoader() : base()
		{


		}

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
						if (TranslatorLoader.IsImage(translation))
						{
							string url = sheet.index.baseLocation + translation;
							WWW loadImage = new WWW(url);
							// Downloads run one after another: each image finishes before the next
							// request starts.
							yield return loadImage;
							if (!string.IsNullOrEmpty(loadImage.error))
							{
								Debug.LogError("[Localization] Image download failed: " + url + "\n" + loadImage.error);
								loadImage.Dispose();
								// Skipping the Add means the Translator gets no texture at all for
								// this key.
								continue;
							}
							// The 2x2 size is only a placeholder; LoadImageIntoTexture resizes the
							// texture to the downloaded image.
							Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
							loadImage.LoadImageIntoTexture(tex);
							loadImage.Dispose();
							tex.name = kvp.Key;
							tex.wrapMode = TextureWrapMode.Clamp;
							images.Add(kvp.Key, tex);
						}
					}
					trans.Add(new Translator(sh.sheetName, sh.dictionary, images, sheet.locale, ClearTexture));
				}

				handle.BuildFrom(sheet.index, trans, sheet.locale);
			}
		}

		public static TranslatorWebLoader Create()
		{
			// The first call creates the GameObject; later calls reuse it while it still exists.
			if (referenceObject == null)
			{
				GameObject go = new GameObject("TranslatorWebLoader");
	            DontDestroyOnLoad(go);
				referenceObject = go.AddComponent<TranslatorWebLoader>();
			}

			return referenceObject;
		}
	}
}
