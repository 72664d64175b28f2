/*
 * Registers the PS layer's core objects in a VContainer builder: one SessionManager shared under
 * three types, the host and client lifetime scopes set in the Inspector, the player runtime
 * collection asset, and three entry points. PSManager, PSOrchestrator and SessionTimeManager are
 * registered as entry points, so the container creates and starts them. PSManager's constructor
 * takes the orchestrator and both scopes, and these same registrations supply them.
 */
using Dalvovo.Application.Core;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PS.Client.Core;
using Dalvovo.Application.PS.Host.Core;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.Hook.utils;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Core
{
    public class PSInstaller : InstallerComponent
    {
        [SerializeField]
        private HostLifetimeScope _hostLifetimeScope;
        [SerializeField]
        private ClientLifetimeScope _clientLifetimeScope;

        [Space]
        [Header("ScriptableObjects")]
        [SerializeField]
        private PersistentPlayerRuntimeCollection _persistentPlayerRuntimeCollection;

        public override void Install(IContainerBuilder builder)
        {
            // One singleton instance serves ISessionManager, ISceneryContext and its own type, so
            // every consumer shares the same session state.
            builder.Register<SessionManager>(Lifetime.Singleton)
                .As<ISessionManager>()
                .As<ISceneryContext>()
                .AsSelf();
            builder.RegisterInstance(_hostLifetimeScope)
                .As<HostLifetimeScope>();
            builder.RegisterInstance(_clientLifetimeScope)
                .As<ClientLifetimeScope>();
            builder.RegisterEntryPoint<PSManager>(Lifetime.Singleton)
                .As<IPSManager>();
            InstallScriptableObjects(builder);
            // VContainer binds these three lists by parameter name, so each string must match the
            // orchestrator constructor's parameter name exactly. If either side is renamed, that
            // list stops being supplied.
            builder.RegisterEntryPoint<PSOrchestrator>(Lifetime.Singleton)
                .As<IPSOrchestrator>()
                .WithParameter("preHookInitializationOrder", InitializationList.psPreHooksInitializationOrder)
                .WithParameter("postHookInitializationOrder", InitializationList.psPostHooksInitializationOrder)
                .WithParameter("initializationServiceOrder", InitializationList.psInitializationOrder);
            //services
            builder.RegisterEntryPoint<SessionTimeManager>(Lifetime.Singleton)
                .As<ISessionTimeManager>();
        }

        private void InstallScriptableObjects(IContainerBuilder builder)
        {
            builder.RegisterInstance(_persistentPlayerRuntimeCollection)
                .AsSelf();
        }
    }
}
