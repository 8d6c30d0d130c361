/*
 * Asks the subclass for the text each time Value is read, then applies the upper- or lower-case
 * effect; any other effect leaves the text unchanged.
 */
namespace Sticky.Utils
{
	/// <summary>
	/// A text with an effect applied to it.
	/// </summary>
	public abstract class StringItem : LocalizedItem<string>
	{
		private readonly Effect effect;

		protected StringItem(Effect effect)
		{
			this.effect = effect;
		}

		protected abstract string GetVal();

		public string Value
		{
			get
			{
				string value = GetVal();
				switch (effect)
				{
					case Effect.upperCase:
						return value.ToUpperInvariant();
					case Effect.lowerCase:
						return value.ToLowerInvariant();
					default:
						return value;
				}
			}
		}

		public override string ToString()
		{
			return Value;
		}

		/// <summary>
		/// Lets an item stand wherever a string is expected; converting a null item throws.
		/// </summary>
		public static implicit operator string(StringItem item)
		{
			return item.Value;
		}
	}
}
