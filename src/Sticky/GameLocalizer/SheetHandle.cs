using System.Collections.Generic;

namespace Sticky.GameLocalizer
{
	/// <summary>
	/// The sheets of one locale, each a map of keys to texts.
	/// </summary>
	public class SheetHandle : LocalizationHandle
	{
		public class Sheet
		{
			public string sheetName;
			public Dictionary<string, string> dictionary;
		}

		public List<Sheet> sheets { get; private set; }
		public Index index { get; private set; }
		public Locale locale { get; private set; }

		public void Fill(Index index, Locale locale, List<Sheet> sheets)
		{
			this.index = index;
			this.locale = locale;
			this.sheets = sheets;
			isValid = true;
		}
	}
}
