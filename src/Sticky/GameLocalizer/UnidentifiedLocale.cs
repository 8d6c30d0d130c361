/*
 * Splits a locale code such as "pt-BR" into lowercased language and country fields, which are
 * fixed after construction.
 */
using UnityEngine;

namespace Sticky.GameLocalizer
{
	public struct UnidentifiedLocale
	{
	    public readonly string language;
	    public readonly string country; // alpha-2 iso
		public readonly string code;
		public static readonly UnidentifiedLocale unknown = new UnidentifiedLocale("unknown-unknown");
		public static readonly UnidentifiedLocale defaultLocale = new UnidentifiedLocale("en-us");

		public UnidentifiedLocale(string code)
		{
			this.code = code.ToLower();
			char divider = '-';
			string[] res = this.code.Split(divider);
			this.language = res[0];
			// "pt-br" gives language "pt" and country "br". With no dash, "fr" gives "fr" for
			// both. Parts after a second dash are dropped.
			this.country = res.Length > 1 ? res[1] : res[0];
		}

		public override string ToString ()
		{
			return string.Format ("[UnidentifiedLocale] {0},{1}", language, country);
		}

		/// <summary>
		/// Writes a Locale, not this struct, as "language-country", which the constructor can read
		/// back.
		/// </summary>
		public static string ToStringSerialization(Locale l)
		{
			return string.Format("{0}-{1}", l.language, l.country);
		}

		public static UnidentifiedLocale FromStringSerialization(string s)
		{
			return new UnidentifiedLocale(s);
		}
	}

}
