/*
 * Registers the editor's services in the container: the editor manager as a singleton entry point,
 * a scoped scenery hook, and the orchestrator, which gets its three initialization orders as
 * parameters.
 */
using Assets.dalvovo.core.application.scopes.pi.scopes.tm.Mvc.Signals;
using Dalvovo.Application.Core;
using Dalvovo.Application.Hook.Scenery;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Application.PI.TM.Mvc.ExerciseMap;
using Dalvovo.Application.PI.TM.Mvc.TrainingManagerMVC;
using Dalvovo.Application.Services.Hook.utils;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.TM.Core
{
    public class TrainingManagerEditorInstaller : InstallerComponent
    {
        /// <summary>
        /// Registering the manager as an entry point is what makes the container call its
        /// Initialize, and it can also be resolved as ISceneryContext. VContainer matches the
        /// WithParameter names against the orchestrator's constructor parameter names, so renaming
        /// either side breaks resolution.
        /// </summary>
        public override void Install(IContainerBuilder builder)  
        {
            // Manager Installation
            builder.RegisterEntryPoint<TMEditorManager>(Lifetime.Singleton).As<ITMEditorManager>().As<ISceneryContext>();
            // The scenery of the exercise, loaded with this scope's context.
            builder.Register<SceneryHook>(Lifetime.Scoped).AsImplementedInterfaces();
            
            //Orchestrator Installation
            builder.RegisterEntryPoint<TrainingManagerEditorOrchestrator>(Lifetime.Singleton)
                .As<ITrainingManagerEditorOrchestrator>()
                .WithParameter("preHookInitializationOrder", InitializationList.tmEditorPreHooksInitializationOrder)
                .WithParameter("postHookInitializationOrder", InitializationList.tmEditorPostHooksInitializationOrder)
                .WithParameter("initializationServiceOrder", InitializationList.tMEditorInitializationOrder);
        }
    }
}
