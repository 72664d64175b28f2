/*
 * Registers the training manager in a VContainer builder: the editor lifetime scope assigned in
 * the Inspector, plus the manager and the orchestrator as singleton entry points.
 */
using Dalvovo.Application.Core;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.PI.TM.Core;
using UnityEngine;
using VContainer;
using VContainer.Unity;
using Assets.dalvovo.core.application.services.GUIService;
using Dalvovo.Application.Services;
using Dalvovo.Application.Managers.Mvc;
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.Mvc.Signals;

namespace Assets.dalvovo.core.application.scopes.pi.scopes.tm.core
{
    public class TrainingManagerInstaller : InstallerComponent
    {
        [SerializeField]
        private TrainingManagerEditorLifetimeScope _tmEditorLifetimeScope;
        
        public override void Install(IContainerBuilder builder)
        {
            // Registering the serialized scope instance lets the container inject it into
            // TMManager's constructor.
            builder.RegisterInstance(_tmEditorLifetimeScope).AsSelf();
            // Register services for TM
            builder.RegisterEntryPoint<TMManager>(Lifetime.Singleton).As<ITMManager>();
            // The order lists come from InitializationList and are bound by parameter name. The
            // hooks, services, error manager and flow registry are resolved from the container.
            builder.RegisterEntryPoint<TMOrchestrator>(Lifetime.Singleton).As<ITMOrchestrator>()
                .WithParameter("preHookInitializationOrder", InitializationList.tMPreHooksInitializationOrder)
                .WithParameter("postHookInitializationOrder", InitializationList.tMPostHooksInitializationOrder)
                .WithParameter("initializationServiceOrder", InitializationList.tMInitializationOrder);
        }
    }
}
