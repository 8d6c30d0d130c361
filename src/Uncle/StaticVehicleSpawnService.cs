/*
 * Spawns vehicles after a wait that depends on the game mode. Each validated request starts a
 * coroutine that checks every frame, and once the condition holds the vehicle is instantiated,
 * parented and given its id. In single player it waits until the spawn point is at least
 * minSpawnDistance from the main camera, and in multiplayer it waits on a Timer of
 * multiplayerSpawnTime seconds. The factory builds the service from the located GameService and
 * StaticVehicleData.MinSpawnDistance.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Uncle
{
    public class StaticVehicleSpawnService : IService
    {
        private readonly GameService gameService;
        private readonly float minSpawnDistance;
        private readonly float multiplayerSpawnTime = 6.0f;


        public StaticVehicleSpawnService(GameService gameService, float minSpawnDistance)
        {
            this.gameService = gameService;
            this.minSpawnDistance = minSpawnDistance;
        }

        public void Spawn(string id, GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
        {
            if (prefab == null)
            {
                throw new Exception("[StaticVehicleSpawnService] Unable to create a vehicle because the prefab is null!");
            }

            if (String.IsNullOrEmpty(id) == true)
            {
                throw new Exception("[StaticVehicleSpawnService] Unable to spawn a static vehicle without an id!");
            }

            CoroutineService.StartCoroutineStatic(DoSpawn(id, prefab, parent, position, rotation), this);
        }

        private IEnumerator DoSpawn(string id, GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
        {
            var t = new Timer(multiplayerSpawnTime, true);

            // In any other mode the loop never creates a vehicle and keeps yielding every frame.
            while (true)
            {
                if (gameService.CurrentMode == GameService.Mode.SinglePlayer)
                {
                    if (InRangeOfCamera(position) == false)
                    {
                        CreateVehicle(id, prefab, parent, position, rotation);

                        break;
                    }
                }
                else if (gameService.CurrentMode == GameService.Mode.MultiPlayer)
                {
                    // Give the multiplayer game time to initialize cars and other stuffs
                    if (t == false)
                    {
                        CreateVehicle(id, prefab, parent, position, rotation);

                        break;
                    }
                }

                yield return null;
            }
        }

        private GameObject CreateVehicle(string id, GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
        {
            GameObject spawnedCar = ContextService.Instantiate(prefab, position, rotation) as GameObject;

            // SetParent with its default keeps the world position and rotation given at
            // instantiation.
            spawnedCar.transform.SetParent(parent);

            var vehicle = spawnedCar.GetComponent<StaticVehicle>();

            if (vehicle != null)
            {
                // Objects without StaticVehicle are still spawned but get no id.
                vehicle.SetID(id);
            }

            return spawnedCar;
        }

        private bool InRangeOfCamera(Vector3 position)
        {
            var camera = Camera.main;

            // With no main camera the point counts as in range, so single-player spawning waits
            // until a camera exists.
            if (camera == null)
            {
                return true;
            }

            var distance = (position - camera.transform.position).sqrMagnitude;

            // Compares squared distances to avoid a square root; with minSpawnDistance 20, a point
            // 15 units away (225 < 400) is still too close.
            return distance < minSpawnDistance * minSpawnDistance;
        }
    }

    public class StaticVehicleSpawnServiceFactory : IServiceFactory<StaticVehicleSpawnService>
    {
        public StaticVehicleSpawnService Construct(IServiceLocator serviceLocator)
        {
            var gameService = serviceLocator.Get<GameService>();

            return new StaticVehicleSpawnService(gameService, StaticVehicleData.MinSpawnDistance);
        }
    }
}
