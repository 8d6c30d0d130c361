using System.Globalization;

namespace Sticky.GameLocalizer
{
	/// <summary>
	/// Takes the locale from the device's culture.
	/// </summary>
	public class EnvironmentLocaleFromOS : EnvironmentLocaleLoader
	{
		/// <summary>
		/// The device's culture; with none, the default locale.
		/// </summary>
		public static UnidentifiedLocale DeviceLocale
		{
			get
			{
				string name = CultureInfo.CurrentUICulture.Name;
				return string.IsNullOrEmpty(name) ? UnidentifiedLocale.defaultLocale : new UnidentifiedLocale(name);
			}
		}

		public override void Load(string location, out EnvironmentLocaleHandle handle)
		{
			handle = new EnvironmentLocaleHandle();
			handle.Set(location, DeviceLocale);
		}

		public static EnvironmentLocaleFromOS Create()
		{
			return new EnvironmentLocaleFromOS();
		}
	}
}
