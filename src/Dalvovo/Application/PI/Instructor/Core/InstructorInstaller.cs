/*
 * Adds the instructor scope's registrations: a singleton network service built from a prefab, and
 * the instructor orchestrator as an entry point that receives its order lists by constructor
 * parameter name.
 */
using Dalvovo.Application.Core;
using Dalvovo.Application.PI.Instructor.Services;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.Instructor.Core
{
    /// <summary>
    /// Registers the instructor orchestrator and the network service, created from its prefab,
    /// which also carries the InstructorNetworkSync.
    /// </summary>
    public class InstructorInstaller : InstallerComponent
    {
        [SerializeField]
        private InstructorNetworkService _networkService;

        public override void Install(IContainerBuilder builder)
        {
            // AsImplementedInterfaces exposes the component only under its interfaces, not as
            // InstructorNetworkService itself, so consumers must ask for an interface.
            builder.RegisterComponentInNewPrefab(_networkService, Lifetime.Singleton)
                .AsImplementedInterfaces();
            builder.RegisterEntryPoint<InstructorOrchestrator>(Lifetime.Singleton)
                .WithParameter("preHookInitializationOrder", InitializationList.instructorPreHooksInitializationOrder)
                .WithParameter("postHookInitializationOrder", InitializationList.instructorPostHooksInitializationOrder)
                .WithParameter("initializationServiceOrder", InitializationList.instructorInitializationOrder);
        }
    }
}
