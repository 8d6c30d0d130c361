using Newtonsoft.Json;

namespace Sticky.Utils
{
	/// <summary>
	/// The project's JSON reading and writing.
	/// </summary>
	public static class JSON
	{
		public static T ToObject<T>(string text)
		{
			return JsonConvert.DeserializeObject<T>(text);
		}

		public static string ToJson(object value, bool pretty)
		{
			return JsonConvert.SerializeObject(value, pretty ? Formatting.Indented : Formatting.None);
		}
	}
}
