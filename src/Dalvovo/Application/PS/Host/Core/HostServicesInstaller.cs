/*
 * Registers the host's simulation services as container singletons exposed through their
 * interfaces. InstantiateService and VehicleService are plain classes, five inspector-assigned
 * prefabs become fresh instances, and four input classes are entry points. Compared with the
 * client set, it adds TrafficService and the environment, traffic and spawn inputs, and it uses
 * SceneryDatabaseService for scenery.
 */
using Dalvovo.Application.PI.Replay.Services;
using Dalvovo.Application.PS.Services;
using VContainer;
using VContainer.Unity;
using UnityEngine;

namespace Dalvovo.Application.PS.Host.Core
{
    public class HostServicesInstaller : InstallerComponent
    {
        /// <summary>
        /// Prefab templates from the inspector; RegisterComponentInNewPrefab has the container
        /// instantiate a new copy of each, so these assigned objects are not the ones injected.
        /// </summary>
        [SerializeField] private SceneryDatabaseService _sceneryDatabaseService;
        [SerializeField] private SceneVehicleDatabaseService _vehicleDatabaseService;
        [SerializeField] private EnvironmentService _environmentService;
        [SerializeField] private TrafficService _trafficService;
        [SerializeField] private RecordService _recordService;
        public override void Install(IContainerBuilder builder)
        {
            builder.Register<InstantiateService>(Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(_sceneryDatabaseService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(_vehicleDatabaseService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(_environmentService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(_trafficService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(_recordService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.Register<VehicleService>(Lifetime.Singleton).AsImplementedInterfaces();
            // Each input is resolvable by its concrete type and is also registered as
            // IInitializable.
            builder.RegisterEntryPoint<EnvironmentInput>(Lifetime.Singleton).AsSelf().As<IInitializable>();
            builder.RegisterEntryPoint<TrafficInput>(Lifetime.Singleton).AsSelf().As<IInitializable>();
            builder.RegisterEntryPoint<SpawnInput>(Lifetime.Singleton).AsSelf().As<IInitializable>();
            builder.RegisterEntryPoint<RecordInput>(Lifetime.Singleton).AsSelf().As<IInitializable>();
        }
    }
}
