namespace Sticky.GameLocalizer
{
	/// <summary>
	/// The locale chosen from an index.
	/// </summary>
	public class LocaleSelection : LocalizationHandle
	{
		public Index index { get; private set; }
		public Locale locale { get; private set; }

		public void Select(Index index, Locale locale)
		{
			this.index = index;
			this.locale = locale;
			isValid = true;
		}
	}
}
