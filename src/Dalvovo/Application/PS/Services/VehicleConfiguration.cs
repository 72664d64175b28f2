using System;
using Dalvovo.Utils;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Static setup of a user vehicle, kept in its UserVehicle asset.
    /// </summary>
    [Serializable]
    public class VehicleConfiguration : IVehicleConfiguration
    {
        [SerializeField] private VehicleClass _vehicleClass;
        [SerializeField] private SpawnContext _spawnContext;
        [SerializeField] private SerializableDictionary<int, ScreensConfiguration> _screensConfiguration = new SerializableDictionary<int, ScreensConfiguration>();

        public VehicleClass VehicleClass => _vehicleClass;
        public SpawnContext SpawnContext => _spawnContext;
        public SerializableDictionary<int, ScreensConfiguration> ScreensConfiguration => _screensConfiguration;
    }

    /// <summary>
    /// Where the vehicle is spawned: a live simulation or a replay.
    /// </summary>
    public enum SpawnContext
    {
        Simulation,
        Replay,
    }
}
