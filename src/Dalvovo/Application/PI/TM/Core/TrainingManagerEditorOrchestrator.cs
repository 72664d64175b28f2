using System;
using System.Collections.Generic;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PI.TM.Core
{
    /// <summary>
    /// Starts the exercise editor scope: its pre-hooks (the scenery), its services, then its
    /// post-hooks (the editor screen), in the orders the installer passes.
    /// </summary>
    public class TrainingManagerEditorOrchestrator : HookOrchestrator<ITrainingManagerEditorService, IHook>, ITrainingManagerEditorOrchestrator
    {
        public TrainingManagerEditorOrchestrator(
            IReadOnlyList<IHook> hooks,
            IReadOnlyList<Type> preHookInitializationOrder,
            IReadOnlyList<Type> postHookInitializationOrder,
            IReadOnlyList<ITrainingManagerEditorService> services,
            IReadOnlyList<Type> initializationServiceOrder,
            IErrorManager errorManager,
            IFlowRegistry flowManager
        )
            : base(hooks, preHookInitializationOrder, postHookInitializationOrder, services, initializationServiceOrder, errorManager, flowManager)
        {
        }
    }
}
