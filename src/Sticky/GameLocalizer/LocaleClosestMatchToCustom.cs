namespace Sticky.GameLocalizer
{
	public class LocaleClosestMatchToCustom : LocaleMatcher
	{
		private readonly Locale locale;

		private LocaleClosestMatchToCustom(Locale locale)
		{
			this.locale = locale;
		}

		protected override UnidentifiedLocale Wanted
		{
			get { return new UnidentifiedLocale(Locale.ToStringSerialization(locale)); }
		}

		public static LocaleClosestMatchToCustom Create(Locale locale)
		{
			return new LocaleClosestMatchToCustom(locale);
		}
	}
}
