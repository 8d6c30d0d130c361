/*
 * Allows multiplayer only when a MissionSystem exists and no tutorial runs; a found system is
 * cached.
 */
namespace Uncle.VisibilityRules
{
	public class AllowMultiplayer : VisibilityRule
	{
		MissionSystem missionSystem;

		public override bool Validate()
		{
			if(missionSystem == null)
				missionSystem = Sticky.Utils.Dependencies.Get<MissionSystem>();
			
			if(missionSystem != null)
				return !missionSystem.TutorialInProgress;
			
			return false;
		}
	}
}
