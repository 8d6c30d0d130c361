/*
 * Shows the fence-cutting option when the laser cutter unlockable is unlocked and the local
 * player's fence controller currently reports a cuttable fence.
 */
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Uncle.VisibilityRules
{
    public class CanCutFence : VisibilityRule
    {
        private PlayerCuttableFenceController cuttableFenceController;
        private IUnlockable unlockableLaserCutter;

        public override bool Validate()
        {
            // The controller and unlockable are fetched once and cached; while there is no local
            // player the rule is false and retries on the next call.
            if (cuttableFenceController == null)
            {
                Entity entity = EntityUtils.GetLocalPlayer();
                if (entity == null)
                    return false;

                cuttableFenceController = entity.GetComponent<PlayerCuttableFenceController>();
            }

            if (unlockableLaserCutter == null)
                unlockableLaserCutter = ServiceLocator.Instance.Get<UnlockableService>().GetUnlockable(UnlockableItem.LaserCutter);
            
            return unlockableLaserCutter.IsUnlocked 
                && cuttableFenceController.GetCuttableFence() != null;
        }
    }
}
