namespace Sticky.GameLocalizer
{
	/// <summary>
	/// A language and country, written "language-country".
	/// </summary>
	public struct Locale
	{
		public readonly string language;
		public readonly string country;

		public Locale(string language, string country)
		{
			this.language = language.ToLowerInvariant();
			this.country = country.ToLowerInvariant();
		}

		public static string ToStringSerialization(Locale l)
		{
			return UnidentifiedLocale.ToStringSerialization(l);
		}

		public static Locale FromStringSerialization(string s)
		{
			var parsed = UnidentifiedLocale.FromStringSerialization(s);
			return new Locale(parsed.language, parsed.country);
		}

		public override string ToString()
		{
			return ToStringSerialization(this);
		}
	}
}
