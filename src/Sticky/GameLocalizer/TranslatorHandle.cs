using System.Collections.Generic;

namespace Sticky.GameLocalizer
{
	/// <summary>
	/// The translators built for one locale.
	/// </summary>
	public class TranslatorHandle : LocalizationHandle
	{
		public Index index { get; private set; }
		public List<Translator> translators { get; private set; }
		public Locale locale { get; private set; }

		public void BuildFrom(Index index, List<Translator> translators, Locale locale)
		{
			this.index = index;
			this.translators = translators;
			this.locale = locale;
			isValid = true;
		}
	}
}
