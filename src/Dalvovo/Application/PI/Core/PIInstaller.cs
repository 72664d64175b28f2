/*
 * Adds the PI scope's registrations. It registers the three mode scope prefabs as instances,
 * resolvable by their concrete types. It registers PIManager as a singleton entry point exposed as
 * IPIManager. It also registers PIOrchestrator as an entry point, handing it its hook and service
 * order lists.
 */
using Dalvovo.Application.Core;
using Dalvovo.Application.PI.Instructor.Core;
using Dalvovo.Application.PI.Replay.Core;
using Dalvovo.Application.PI.TM.Core;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.Core
{
    /// <summary>
    /// Registers the PI manager and orchestrator, and the scope prefabs of the PI modes that the
    /// start screen opens.
    /// </summary>
    public class PIInstaller : InstallerComponent
    {
        [SerializeField]
        private InstructorLifetimeScope _instructorLifetimeScope;
        [SerializeField]
        private TrainingManagerLifetimeScope _trainingManagerLifetimeScope;
        [SerializeField]
        private ReplayLifetimeScope _replayLifetimeScope;

        public override void Install(IContainerBuilder builder)
        {
            builder.RegisterInstance(_instructorLifetimeScope)
                .As<InstructorLifetimeScope>();
            builder.RegisterInstance(_trainingManagerLifetimeScope)
                .As<TrainingManagerLifetimeScope>();
            builder.RegisterInstance(_replayLifetimeScope)
                .As<ReplayLifetimeScope>();
            builder.RegisterEntryPoint<PIManager>(Lifetime.Singleton)
                .As<IPIManager>();
            // These strings must match PIOrchestrator's constructor parameter names exactly. A
            // renamed parameter would no longer receive its list.
            builder.RegisterEntryPoint<PIOrchestrator>(Lifetime.Singleton)
                .WithParameter("preHookInitializationOrder", InitializationList.piPreHooksInitializationOrder)
                .WithParameter("postHookInitializationOrder", InitializationList.piPostHooksInitializationOrder)
                .WithParameter("initializationServiceOrder", InitializationList.piInitializationOrder);
        }
    }
}
