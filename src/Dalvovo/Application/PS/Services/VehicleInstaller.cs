using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Registers the vehicle service and the scene vehicle database it builds from. Both belong
    /// in the host and client service installers, which cannot come into the build yet.
    /// </summary>
    public class VehicleInstaller : InstallerComponent
    {
        [SerializeField] private SceneVehicleDatabaseService _vehicleDatabaseService;

        public override void Install(IContainerBuilder builder)
        {
            builder.RegisterComponentInNewPrefab(_vehicleDatabaseService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.Register<VehicleService>(Lifetime.Singleton).AsImplementedInterfaces();
        }
    }
}
