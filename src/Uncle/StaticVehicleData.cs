/*
 * Exposes the asset instance's minimum spawn distance, read by StaticVehicleSpawnServiceFactory
 * when building the spawn service.
 */
using Sticky.Utils;
using UnityEngine;

namespace Uncle
{
    public class StaticVehicleData : ScriptableObjectBase<StaticVehicleData>
    {
        [SerializeField]
        private float minSpawnDistance;

        public static float MinSpawnDistance
        {
            get { return instance.minSpawnDistance; }
        }
    }
}
