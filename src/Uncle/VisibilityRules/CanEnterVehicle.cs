/*
 * True when the local player's CharacterVehicleController says a vehicle can be entered; the
 * controller is cached after lookup, and the rule is false without a local player.
 */
using Sticky.Utils;

namespace Uncle.VisibilityRules
{
    public class CanEnterVehicle : VisibilityRule
    {
        private CharacterVehicleController vehicleController;

        public override bool Validate()
        {
            if (vehicleController == null)
            {
                Entity entity = EntityUtils.GetLocalPlayer();
                if (entity == null)
                    return false;

                vehicleController = entity.GetComponent<CharacterVehicleController>();
            }

            return vehicleController.CanEnterVehicle();
        }
    }
}
