/*
 * Shows the place option when the weapon fetched with 4 is an ExplosivesManager that can be
 * equipped, has ammo in its clip, is equipped now and reports it can place.
 */
namespace Uncle.VisibilityRules
{
	using Sticky.Utils;

	public class CanPlaceExplosives : VisibilityRule
	{
		EntityCombatController combatController;
		Entity playerEntity;
		ExplosivesManager explosives;
		ExplosivesMagazine magazine;
		
		public override bool Validate()
		{
			if(playerEntity == null || combatController == null || explosives == null || magazine == null)
			{
				playerEntity = EntityUtils.GetLocalPlayer();
				if(playerEntity == null)
					return false;

				combatController = playerEntity.GetComponent<EntityCombatController>();
				explosives = (combatController.GetWeapon(4) as ExplosivesManager);
				magazine = explosives != null ? explosives.GetComponent<ExplosivesMagazine>() : null;
			}

			if(explosives == null)
				return false;

			if(!explosives.CanEquip())
				return false;

			// A clip at zero hides the option even when CanPlace would allow it.
			if(magazine.AmmoInClip <= 0)
				return false;

			// The Id test uses the same 4 used to fetch the explosives, so any other equipped
			// weapon hides the option.
			if(combatController.EquipedWeapon == null || combatController.EquipedWeapon.Id != 4)
				return false;
			
			if(!explosives.CanPlace())
				return false;
			
			return true;
		}
	}
}
