using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;

namespace Sticky.GameLocalizer
{
	/// <summary>
	/// Loads the selected locale's file beside the index; the sources differ only in how the file is read.
	/// </summary>
	public abstract class SheetLoader
	{
		protected abstract Index.IndexType Source { get; }

		public void Load(LocaleSelection selection, EnvironmentLocaleHandle environment, out SheetHandle sheet)
		{
			sheet = new SheetHandle();
			CoroutineService.StartCoroutineStatic(LoadImpl(selection, sheet), this);
		}

		private IEnumerator LoadImpl(LocaleSelection selection, SheetHandle sheet)
		{
			while (!selection.isDone)
				yield return null;

			if (selection.hasError)
			{
				sheet.Fail(selection.error);
				yield break;
			}

			string location = selection.index.baseLocation + Locale.ToStringSerialization(selection.locale) + ".json";
			string text = null;
			yield return LocalizationUtils.ReadText(Source, location, t => text = t);

			if (text == null)
			{
				sheet.Fail("Unable to read the localization sheets at " + location);
				yield break;
			}

			var sheets = JSON.ToObject<Dictionary<string, Dictionary<string, string>>>(text)
				.Select(pair => new SheetHandle.Sheet { sheetName = pair.Key, dictionary = pair.Value }).ToList();
			sheet.Fill(selection.index, selection.locale, sheets);
		}
	}
}
