/*
 * Builds the session's vehicle in Initialize, in a fixed order. First the vehicle object and its
 * pieces, then the PlayerVehicle that wraps it, then the SpawnerManager that needs that wrapper,
 * then the first placement. Ready is raised only after that. Resolve must be injected before
 * Initialize runs. Shutdown takes the vehicle down and clears both properties.
 */
using System;
using System.Linq;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.Services;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Builds the session's vehicle: the user vehicle the session names, made of the pieces of
    /// its vehicle components, as a configurable vehicle on a new object named after it, placed at
    /// the spawn zone the session names. Shutdown removes it.
    /// </summary>
    public class VehicleService : BaseService, IVehicleService
    {
        private ISessionManager _sessionManager;
        private IVehicleDatabaseService _vehicleDatabaseService;
        private ISceneVehicleDatabaseService _sceneVehicleDatabaseService;
        private ISpawnPointService _spawnPointService;
        private IObjectResolver _resolver;

        public IVehicle Vehicle { get; private set; }
        public ISpawnerManager SpawnerManager { get; private set; }

        /// <summary>
        /// Members are injected through this method rather than a constructor, so they are still
        /// null until it has run.
        /// </summary>
        [Inject]
        public void Resolve(ISessionManager sessionManager, IVehicleDatabaseService vehicleDatabaseService,
            ISceneVehicleDatabaseService sceneVehicleDatabaseService, ISpawnPointService spawnPointService, IObjectResolver resolver)
        {
            _sessionManager = sessionManager;
            _vehicleDatabaseService = vehicleDatabaseService;
            _sceneVehicleDatabaseService = sceneVehicleDatabaseService;
            _spawnPointService = spawnPointService;
            _resolver = resolver;
        }

        public override void Initialize()
        {
            // Enum.Parse is case-sensitive and throws if the session's vehicle name is not a
            // UserVehicles member.
            var userVehicles = Enum.Parse<UserVehicles>(_sessionManager.SimulatorInfo.Vehicle);
            var mainVehicle = new GameObject(userVehicles.ToString()).AddComponent<ConfigurableVehicle>();
            // Each vehicle component of the user vehicle gives its PieceCollection. The resolver
            // goes to Build so the built pieces can have their dependencies injected.
            mainVehicle.Build(_sceneVehicleDatabaseService.GetComponentsUserVehicle(userVehicles).Select(c => c.PieceCollection), _resolver);

            Vehicle = new PlayerVehicle(mainVehicle, _vehicleDatabaseService.GetVehicle(userVehicles).VehicleConfiguration);
            SpawnerManager = new SpawnerManager(Vehicle, _spawnPointService);
            // SpawnAt uses the vehicle's class from its configuration, so this must come after
            // Vehicle is set. For example, spawn point 2 puts the vehicle at zone 2's point for
            // its class.
            SpawnerManager.SpawnAt(_sessionManager.SimulatorInfo.SpawnPoint);
            // Raised last, so a listener such as SpawnInput finds SpawnerManager already set.
            RaiseServiceReady(this);
        }

        public override void Shutdown()
        {
            // Needs a prior Initialize, since Vehicle is dereferenced here.
            Vehicle.Shutdown();
            Vehicle = null;
            SpawnerManager = null;
        }
    }
}
