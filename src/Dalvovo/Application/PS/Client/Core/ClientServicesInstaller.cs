/*
 * Registers the client's simulation services in the container as singletons exposed through their
 * interfaces. Two are plain classes built by the container, and four are new instances of prefabs
 * assigned in the inspector. RecordInput is added as an entry point. The scenery slot holds a
 * NetSceneryService here, where the host uses a SceneryDatabaseService.
 */
using Dalvovo.Application.PI.Replay.Services;
using Dalvovo.Application.PS.Services;
using VContainer;
using VContainer.Unity;
using UnityEngine;

namespace Dalvovo.Application.PS.Client.Core
{
    /// <summary>
    /// Client service set. It has no traffic service and, of the input entry points, only the
    /// recording's, unlike the host set.
    /// </summary>
    public class ClientServicesInstaller : InstallerComponent
    {
        /// <summary>
        /// These inspector references act as templates: RegisterComponentInNewPrefab makes the
        /// container instantiate a new copy of each prefab.
        /// </summary>
        [SerializeField] private NetSceneryService _sceneryDatabaseService;
        [SerializeField] private SceneVehicleDatabaseService _vehicleDatabaseService;
        [SerializeField] private EnvironmentService _environmentService;
        [SerializeField] private RecordService _recordService;
        
        public override void Install(IContainerBuilder builder)
        {
            builder.Register<InstantiateService>(Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(_sceneryDatabaseService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(_vehicleDatabaseService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(_environmentService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(_recordService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.Register<VehicleService>(Lifetime.Singleton).AsImplementedInterfaces();
            // AsSelf plus As<IInitializable> lets RecordInput be resolved by its own type as well
            // as collected as an initializable.
            builder.RegisterEntryPoint<RecordInput>(Lifetime.Singleton).AsSelf().As<IInitializable>();
        }
    }
}
