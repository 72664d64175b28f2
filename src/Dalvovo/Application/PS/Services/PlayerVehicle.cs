/*
 * Pairs an already built configurable vehicle with the configuration it was set up from, and
 * passes the player transform, respawn and shutdown straight through to that vehicle.
 */
using System;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// The player's vehicle: its configurable main vehicle with the configuration of its user
    /// vehicle.
    /// </summary>
    public class PlayerVehicle : IVehicle
    {
        public IConfigurableVehicle MainVehicle { get; }
        public IVehicleConfiguration VehicleConfiguration { get; }
        public Transform PlayerTransform => MainVehicle.PlayerTransform;

        public PlayerVehicle(IConfigurableVehicle mainVehicle, IVehicleConfiguration vehicleConfiguration)
        {
            MainVehicle = mainVehicle;
            VehicleConfiguration = vehicleConfiguration;
        }

        public void Respawn(Transform transform, Action onCompletedSpawn)
        {
            // The callback runs right after Respawn returns, on the same call. It may be null, as
            // SpawnerManager passes it.
            MainVehicle.Respawn(transform);
            onCompletedSpawn?.Invoke();
        }

        public void Shutdown() => MainVehicle.Shutdown();
    }
}
