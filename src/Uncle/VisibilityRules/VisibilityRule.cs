namespace Uncle.VisibilityRules
{
	/// <summary>
	/// Says whether a HUD action is available to the local player now.
	/// </summary>
	public abstract class VisibilityRule
	{
		public abstract bool Validate();
	}
}
