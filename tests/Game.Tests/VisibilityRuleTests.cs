/*
 * Checks the Validate result of each visibility rule against a small scene that each test changes
 * step by step. The constructor creates a player tagged Player that carries the entity,
 * fence-cutting, vehicle and combat controllers. It adds an explosives object with a magazine and
 * a manager whose id is 4, parented to the player. The tests then change tags, positions, saved
 * unlocks and private fields through Set, and assert how each rule's answer changes.
 */
using System.Collections.Generic;
using Uncle;
using Uncle.VisibilityRules;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class VisibilityRuleTests : SceneTest
    {
        readonly GameObject player, explosives;

        public VisibilityRuleTests()
        {
            // The rules look up the player by its tag and read these controllers from it, so
            // untagging the player or leaving one out changes their answers.
            player = Create("player", typeof(Entity), typeof(PlayerCuttableFenceController), typeof(CharacterVehicleController), typeof(EntityCombatController));
            player.tag = "Player";
            explosives = Create("explosives", typeof(ExplosivesMagazine));
            Set(explosives.AddComponent<ExplosivesManager>(), "id", 4);
            explosives.transform.SetParent(player.transform);
        }

        [Fact]
        public void WithoutALocalPlayerOnlyMultiplayerIsJudged()
        {
            // With no object tagged Player, every player-based rule returns false.
            player.tag = "Untagged";
            Assert.False(new CanCutFence().Validate());
            Assert.False(new CanEnterVehicle().Validate());
            Assert.False(new CanExitVehicle().Validate());
            Assert.False(new CanPlaceExplosives().Validate());
            Assert.False(new CanDetonateExplosives().Validate());
            // AllowMultiplayer is false with no MissionSystem in the scene, true once one exists,
            // and false again while its tutorialInProgress flag is set.
            Assert.False(new AllowMultiplayer().Validate());
            var missions = Create("missions").AddComponent<MissionSystem>();
            Assert.True(new AllowMultiplayer().Validate());
            Set(missions, "tutorialInProgress", true);
            Assert.False(new AllowMultiplayer().Validate());
        }

        [Fact]
        public void FenceNeedsTheUnlockedCutterAndAFenceInReach()
        {
            Create("fence").tag = "CuttableFence";
            Assert.False(new CanCutFence().Validate());
            // The unlock is stored in PlayerPrefs under the service's key prefix followed by the
            // item name; a fence alone is not enough until this is set.
            PlayerPrefs.SetInt(UnlockableService.PREFS_KEY + UnlockableItem.LaserCutter, 1);
            Assert.True(new CanCutFence().Validate());
            // Moving the fence to (0, 0, 2.5) takes it out of reach, so the rule is false again
            // even though the cutter is unlocked.
            GameObject.FindWithTag("CuttableFence").transform.position = new Vector3(0, 0, 2.5f);
            Assert.False(new CanCutFence().Validate());
        }

        [Fact]
        public void VehicleRulesFollowTheVehicleController()
        {
            var car = Create("car");
            car.tag = "Vehicle";
            // A Vehicle-tagged object 2 units away is close enough to enter.
            car.transform.position = new Vector3(2, 0, 0);
            Assert.True(new CanEnterVehicle().Validate());
            Assert.False(new CanExitVehicle().Validate());
            // Once the controller's currentVehicle is set, entering becomes false and exiting
            // becomes true.
            Set(player.GetComponent<CharacterVehicleController>(), "currentVehicle", car);
            Assert.False(new CanEnterVehicle().Validate());
            Assert.True(new CanExitVehicle().Validate());
        }

        [Fact]
        public void ExplosivesRulesNeedTheEquippedWeaponAndItsState()
        {
            var manager = explosives.GetComponent<ExplosivesManager>();
            Set(explosives.GetComponent<ExplosivesMagazine>(), "ammoInClip", 1);
            // One round in the clip is not enough while the weapon is not the one equipped.
            Assert.False(new CanPlaceExplosives().Validate());
            Set(player.GetComponent<EntityCombatController>(), "equipedWeapon", manager);
            Assert.True(new CanPlaceExplosives().Validate());
            Assert.False(new CanDetonateExplosives().Validate());
            // With one charge placed, detonation is allowed and placing is not.
            Set(manager, "placedCharges", new List<GameObject> { Create("charge") });
            Assert.False(new CanPlaceExplosives().Validate());
            Assert.True(new CanDetonateExplosives().Validate());
            Set(explosives.GetComponent<ExplosivesMagazine>(), "ammoInClip", 0);
            // With an empty clip, placing stays false even though maxPlaced is raised to 2.
            Set(manager, "maxPlaced", 2);
            Assert.False(new CanPlaceExplosives().Validate());
        }
    }
}
