namespace Sticky.GameLocalizer
{
	public abstract class EnvironmentLocaleLoader
	{
		public abstract void Load(string location, out EnvironmentLocaleHandle handle);
	}
}
