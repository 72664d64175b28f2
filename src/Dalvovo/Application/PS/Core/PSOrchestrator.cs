using System;
using System.Collections.Generic;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Core
{
    /// <summary>
    /// Adds no behaviour of its own; it binds HookOrchestrator to PS services and hooks so the
    /// container can resolve IPSOrchestrator.
    /// </summary>
    public class PSOrchestrator : HookOrchestrator<IPSService, IHook>, IPSOrchestrator
    {
        public PSOrchestrator(IReadOnlyList<IHook> hooks, IReadOnlyList<Type> preHookInitializationOrder, IReadOnlyList<Type> postHookInitializationOrder, IReadOnlyList<IPSService> services, IReadOnlyList<Type> initializationServiceOrder, IErrorManager errorManager, IFlowRegistry flowManager) : base(hooks, preHookInitializationOrder, postHookInitializationOrder, services, initializationServiceOrder, errorManager, flowManager)
        {
        }
    }
}
