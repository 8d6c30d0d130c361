using System.Collections;
using System.Linq;
using Sticky.Utils;

namespace Sticky.GameLocalizer
{
	/// <summary>
	/// Chooses the index's locale closest to the wanted one: the same code, else the same language, else the first.
	/// </summary>
	public abstract class LocaleMatcher
	{
		protected abstract UnidentifiedLocale Wanted { get; }

		public void Load(Index index, out LocaleSelection selection)
		{
			selection = new LocaleSelection();
			CoroutineService.StartCoroutineStatic(LoadImpl(index, selection), this);
		}

		private IEnumerator LoadImpl(Index index, LocaleSelection selection)
		{
			while (!index.isDone)
				yield return null;

			UnidentifiedLocale wanted = Wanted;
			var locales = index.locales.ToList();
			if (index.hasError || locales.Count == 0)
			{
				selection.Fail(index.hasError ? index.error : "The localization index holds no locale");
				yield break;
			}

			selection.Select(index, locales.Where(l => l.language == wanted.language && l.country == wanted.country)
				.Concat(locales.Where(l => l.language == wanted.language))
				.Concat(locales)
				.First());
		}
	}
}
