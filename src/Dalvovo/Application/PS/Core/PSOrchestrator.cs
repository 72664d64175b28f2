using System;
using System.Collections.Generic;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Core
{
    /// <summary>
    /// Binds HookOrchestrator to PS services and hooks so the container can resolve
    /// IPSOrchestrator. When the flow returns to the PS scope (the session's scope closed), it
    /// shuts its steps down and runs them again, so the station waits for its next session.
    /// </summary>
    public class PSOrchestrator : HookOrchestrator<IPSService, IHook>, IPSOrchestrator
    {
        public PSOrchestrator(IReadOnlyList<IHook> hooks, IReadOnlyList<Type> preHookInitializationOrder, IReadOnlyList<Type> postHookInitializationOrder, IReadOnlyList<IPSService> services, IReadOnlyList<Type> initializationServiceOrder, IErrorManager errorManager, IFlowRegistry flowManager) : base(hooks, preHookInitializationOrder, postHookInitializationOrder, services, initializationServiceOrder, errorManager, flowManager)
        {
            flowManager.OnOrchestratorReload += Reload;
        }

        private void Reload(object orchestrator)
        {
            if (orchestrator != this)
                return;

            FinalizeOrchestrator();
            Start();
        }
    }
}
