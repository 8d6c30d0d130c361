using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.GameLocalizer
{
	/// <summary>
	/// Builds translators from sheets read from Resources, with their images from Resources.
	/// </summary>
	public class TranslatorResourcesLoader : TranslatorLoader
	{
		public override Coroutine Load(SheetHandle sheet, out TranslatorHandle handle)
		{
			handle = new TranslatorHandle();
			return StartCoroutine(LoadImpl(sheet, handle));
		}

		private IEnumerator LoadImpl(SheetHandle sheet, TranslatorHandle handle)
		{
			while (!sheet.isDone)
				yield return null;

			if (sheet.hasError)
			{
				Debug.LogError("Error in sheet: " + sheet.error);
				yield break;
			}

			var trans = new List<Translator>();
			foreach (SheetHandle.Sheet sh in sheet.sheets)
			{
				var images = new Dictionary<string, Texture2D>();
				foreach (KeyValuePair<string, string> kvp in sh.dictionary)
				{
					if (IsImage(kvp.Value))
					{
						string path = kvp.Value.Substring(0, kvp.Value.Length - GetImageExtension(kvp.Value).Length);
						images.Add(kvp.Key, Resources.Load<Texture2D>(sheet.index.baseLocation + path));
					}
				}
				trans.Add(new Translator(sh.sheetName, sh.dictionary, images, sheet.locale, ClearTexture));
			}
			handle.BuildFrom(sheet.index, trans, sheet.locale);
		}

		public static TranslatorResourcesLoader Create()
		{
			GameObject go = new GameObject("TranslatorResourcesLoader");
			DontDestroyOnLoad(go);
			return go.AddComponent<TranslatorResourcesLoader>();
		}
	}
}
