using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Sticky.GameLocalizer
{
	/// <summary>
	/// The localization index: its timestamp and the locales it holds, found in baseLocation.
	/// </summary>
	public class Index : LocalizationHandle
	{
		/// <summary>
		/// The source of the index: godoi from the web, web from local storage (downloaded from the web), resources.
		/// </summary>
		public enum IndexType { godoi, web, resources }

		public IndexType type;

		/// <summary>
		/// The folder of the index, ending with a slash.
		/// </summary>
		public string baseLocation;

		[JsonProperty]
		public float timestamp;

		[JsonProperty("locales")]
		private List<string> localeCodes = new List<string>();

		[JsonIgnore]
		public IEnumerable<Locale> locales
		{
			get { return localeCodes.Select(code => Locale.FromStringSerialization(code)); }
		}

		public void Fill(IndexType type, string baseLocation)
		{
			this.type = type;
			this.baseLocation = baseLocation;
			isValid = true;
		}
	}
}
