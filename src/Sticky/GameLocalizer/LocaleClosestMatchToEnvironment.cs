namespace Sticky.GameLocalizer
{
	public class LocaleClosestMatchToEnvironment : LocaleMatcher
	{
		protected override UnidentifiedLocale Wanted
		{
			get { return EnvironmentLocaleFromOS.DeviceLocale; }
		}

		public static LocaleClosestMatchToEnvironment Create()
		{
			return new LocaleClosestMatchToEnvironment();
		}
	}
}
