namespace Sticky.Utils
{
	/// <summary>
	/// How a <see cref="StringItem"/> changes its text.
	/// </summary>
	public enum Effect { none, upperCase, lowerCase }
}
