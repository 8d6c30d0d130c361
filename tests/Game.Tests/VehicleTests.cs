/*
 * Checks that a parked vehicle registers under its ID with the multiplayer car manager, reports
 * player damage and its destruction to subscribers, and comes back from its registered prefab
 * after being destroyed. The constructor builds a scene with a camera tagged MainCamera, a player
 * tagged Player, a street parent object, and a prefab registered under "Vehicles/parked". Park
 * builds each vehicle and runs one frame so it has started. Registered reads the manager's private
 * table, so each test can see what is registered at any point.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Sticky.Utils.Services;
using Uncle;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class VehicleTests : SceneTest
    {
        readonly GameObject camera, street;
        readonly Entity player;
        readonly List<string> reports = new List<string>();

        public VehicleTests()
        {
            camera = Create("camera", typeof(Camera));
            player = Create("player", typeof(Entity)).GetComponent<Entity>();
            street = Create("street");
            camera.tag = "MainCamera";
            player.tag = "Player";
            var prefab = Engine.CreatePrefab("parked");
            prefab.AddComponent<Entity>();
            Set(prefab.AddComponent<StaticVehicle>(), "prefab", "Vehicles/parked");
            Engine.RegisterPrefab("Vehicles/parked", prefab);
        }

        StaticVehicle Park(string id, string prefab = "Vehicles/parked")
        {
            var go = new GameObject("car");
            // The object stays inactive while its fields, parent and position are set, so the
            // vehicle component only wakes once its id and prefab are already in place.
            go.SetActive(false);
            go.AddComponent<Entity>();
            // Set assigns the named member and returns the component, which lets the id and prefab
            // assignments chain.
            var vehicle = Set(Set(go.AddComponent<StaticVehicle>(), "id", id), "prefab", prefab);
            go.transform.SetParent(street.transform);
            go.transform.position = new Vector3(5, 0, 5);
            go.SetActive(true);
            vehicle.TookDamage += (i, type, amount) => reports.Add("damage " + i + " " + amount);
            vehicle.Destroyed += (i, type) => reports.Add("destroyed " + i);
            // One frame lets the vehicle start up; by then it is registered, or has logged its
            // error for a missing id or prefab.
            Engine.RunFrame();
            return vehicle;
        }

        static IDictionary Registered
        {
            // Reads the manager's non-public instance field "staticCars" by reflection, so
            // renaming that field breaks every test that uses this property.
            get { return (IDictionary)typeof(MultiplayerCarManager).GetField("staticCars", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ServiceLocator.Instance.Get<MultiplayerCarManager>()); }
        }

        [Fact]
        public void DestroyedVehicleReportsAndComesBackOnceTheCameraIsFar()
        {
            var vehicle = Park("car-1");
            Assert.Same(vehicle, Registered["car-1"]);
            var events = vehicle.Owner.Events;
            // A 25-point bullet hit from the player becomes "damage car-1 25" in reports, and the
            // death event becomes "destroyed car-1".
            events.Invoke(new TakeDamageEvent(new DamageInfo(player, vehicle.Owner, DamageType.Bullet, 25, Vector3.zero, Vector3.forward)));
            events.Invoke(new EntityDiedEvent(new DamageInfo(player, vehicle.Owner, DamageType.Bullet, 1, Vector3.zero, Vector3.forward)));
            Assert.Equal(new[] { "damage car-1 25", "destroyed car-1" }, reports);
            Object.Destroy(vehicle.gameObject);
            // Thirty frames after the object is destroyed, the manager's table is empty again.
            Engine.RunFrames(30);
            Assert.Empty(Registered);
            // Moving the camera to z = 36 puts it 31 units from the parking spot at z = 5, and
            // that distance lets the vehicle respawn within two frames.
            camera.transform.position = new Vector3(5, 0, 36);
            Engine.RunFrames(2);
            var respawned = GameObject.Find("parked(Clone)");
            // The clone takes the original's parent and position, and it takes over the "car-1"
            // entry.
            Assert.Same(street.transform, respawned.transform.parent);
            Assert.True(respawned.transform.position == new Vector3(5, 0, 5));
            Assert.Same(respawned.GetComponent<StaticVehicle>(), Registered["car-1"]);
        }

        [Fact]
        public void DamageFromSomeoneElseIsNotReported()
        {
            var vehicle = Park("car-2");
            var seen = new List<float>();
            vehicle.Owner.Events.Subscribe<TakeDamageEvent>(e => seen.Add(e.Info.Amount));
            // Damage applied through Damage reaches the owner's event stream as 10, but adds
            // nothing to reports, unlike the player-sourced hit above.
            vehicle.Damage(DamageType.Fire, 10);
            Assert.Equal(new[] { 10f }, seen);
            Assert.Empty(reports);
        }

        [Fact]
        public void MultiplayerRespawnWaitsSixSeconds()
        {
            ServiceLocator.Instance.Get<GameService>().CurrentMode = GameService.Mode.MultiPlayer;
            Park("car-3").Destroy(DamageType.Explosion);
            // The two checks bracket the multiplayer respawn between frame 355 and frame 365.
            Engine.RunFrames(355);
            Assert.Null(GameObject.Find("parked(Clone)"));
            Engine.RunFrames(10);
            Assert.NotNull(GameObject.Find("parked(Clone)"));
        }

        [Fact]
        public void MissingIdOrPrefabThrowsAtStart()
        {
            // An empty id and a null prefab each log one error, in that order, and neither vehicle
            // is registered.
            Park("");
            Park("car-4", null);
            Assert.Equal(new[] { "[StaticVehicle] Missing ID!", "[StaticVehicle] Prefab is null!" }, Engine.errors.ConvertAll(e => e.Message));
            Assert.Empty(Registered);
        }
    }
}
