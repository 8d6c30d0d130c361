namespace Sticky.GameLocalizer
{
	/// <summary>
	/// The result of a loading step: handed out at once, filled later as valid or failed.
	/// </summary>
	public abstract class LocalizationHandle
	{
		public bool isValid { get; protected set; }
		public bool hasError { get; private set; }
		public string error { get; private set; }

		public bool isDone
		{
			get { return isValid || hasError; }
		}

		public void Fail(string error)
		{
			this.error = error;
			hasError = true;
		}
	}
}
