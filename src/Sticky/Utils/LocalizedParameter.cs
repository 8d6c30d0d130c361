namespace Sticky.Utils
{
	/// <summary>
	/// A text that replaces the placeholder {Key} of a translation.
	/// </summary>
	public struct LocalizedParameter
	{
		private readonly StringItem item;

		public LocalizedParameter(string key, StringItem item)
		{
			Key = key;
			this.item = item;
		}

		public string Key { get; private set; }

		public string Value
		{
			get { return item.Value; }
		}
	}
}
