using System.Collections;
using Sticky.Utils;

namespace Sticky.GameLocalizer
{
	/// <summary>
	/// Loads the index from where the environment handle says; the sources differ only in how the file is read.
	/// </summary>
	public abstract class IndexLoader
	{
		protected abstract Index.IndexType Source { get; }

		public void Load(EnvironmentLocaleHandle environment, out Index index)
		{
			index = new Index();
			CoroutineService.StartCoroutineStatic(LoadImpl(environment, index), this);
		}

		private IEnumerator LoadImpl(EnvironmentLocaleHandle environment, Index index)
		{
			while (!environment.isDone)
				yield return null;

			string text = null;
			if (environment.isValid)
				yield return LocalizationUtils.ReadText(Source, environment.location, t => text = t);

			if (text == null)
			{
				index.Fail("Unable to read the localization index at " + environment.location);
				yield break;
			}

			Newtonsoft.Json.JsonConvert.PopulateObject(text, index);
			index.Fill(Source, LocalizationUtils.Folder(environment.location));
		}
	}
}
