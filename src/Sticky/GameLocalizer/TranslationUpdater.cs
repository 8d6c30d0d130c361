namespace Sticky.GameLocalizer
{
	/// <summary>
	/// Puts built translators in place.
	/// </summary>
	public abstract class TranslationUpdater
	{
		public abstract void Load(TranslatorHandle translators);
	}
}
