namespace Sticky.GameLocalizer
{
	/// <summary>
	/// The device's locale and where the localization is loaded from.
	/// </summary>
	public class EnvironmentLocaleHandle : LocalizationHandle
	{
		public string location { get; private set; }
		public UnidentifiedLocale locale { get; private set; }

		public void Set(string location, UnidentifiedLocale locale)
		{
			this.location = location;
			this.locale = locale;
			isValid = true;
		}
	}
}
