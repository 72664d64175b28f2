using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// TEMPORARY: registers the environment service and, where a traffic service is given (the
    /// host), the traffic service and the environment and traffic inputs, as the host and client
    /// service installers do; they cannot come into the build yet.
    /// </summary>
    public class EnvironmentTemporaryInstaller : InstallerComponent
    {
        [SerializeField] private EnvironmentService _environmentService;
        [SerializeField] private TrafficService _trafficService;

        public override void Install(IContainerBuilder builder)
        {
            builder.RegisterComponentInNewPrefab(_environmentService, Lifetime.Singleton).AsImplementedInterfaces();
            if (_trafficService == null) return;

            builder.RegisterComponentInNewPrefab(_trafficService, Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterEntryPoint<EnvironmentInput>(Lifetime.Singleton).AsSelf().As<IInitializable>();
            builder.RegisterEntryPoint<TrafficInput>(Lifetime.Singleton).AsSelf().As<IInitializable>();
        }
    }
}
