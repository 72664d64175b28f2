/*
 * Registers the PS network service by instantiating its prefab as a container singleton exposed
 * through all its interfaces. It also registers a SceneryHook per scope, again reachable only
 * through its interfaces.
 */
using Dalvovo.Application.PS.Services;
using UnityEngine;
using VContainer;
using VContainer.Unity;
using Dalvovo.Application.Hook.Scenery;

namespace Dalvovo.Application.PS.Core
{
    public class PSServicesInstaller : InstallerComponent
    {
        [SerializeField]
        private PSNetworkService _networkService;

        public override void Install(IContainerBuilder builder)
        {
            builder.RegisterComponentInNewPrefab(_networkService, Lifetime.Singleton)
                .AsImplementedInterfaces();
            builder.Register<SceneryHook>(Lifetime.Scoped)
                .AsImplementedInterfaces();
        }
    }
}
