using Dalvovo.Application.PS.Services;
using VContainer;
using VContainer.Unity;
using UnityEngine;

namespace Dalvovo.Application.PS.Client.Core
{
    /// <summary>
    /// Client service set. It has no traffic service and no input entry points, unlike the host
    /// set.
    /// </summary>
    public class ClientServicesInstaller : InstallerComponent
    {
        [SerializeField] private NetSceneryService _sceneryDatabaseService;
        [SerializeField] private SceneVehicleDatabaseService _vehicleDatabaseService;
        [SerializeField] private EnvironmentService _environmentService;
        
        public override void Install(IContainerBuilder builder)
        {
            builder.Register<InstantiateService>(Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(_sceneryDatabaseService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(_vehicleDatabaseService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(_environmentService, Lifetime.Singleton).AsImplementedInterfaces();
        }
    }
}
