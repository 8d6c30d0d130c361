using System.Collections;
using Sticky.Utils;

namespace Sticky.GameLocalizer
{
	/// <summary>
	/// Hands the built translators to <see cref="Localization"/> once they are valid.
	/// </summary>
	public class UpdateClassicLocalization : TranslationUpdater
	{
		public override void Load(TranslatorHandle translators)
		{
			CoroutineService.StartCoroutineStatic(LoadImpl(translators), this);
		}

		private IEnumerator LoadImpl(TranslatorHandle translators)
		{
			while (!translators.isValid)
				yield return null;

			Localization.UpdateTranslators(translators.index, translators.translators);
		}

		public static UpdateClassicLocalization Create()
		{
			return new UpdateClassicLocalization();
		}
	}
}
