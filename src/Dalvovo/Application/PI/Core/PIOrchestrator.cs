/*
 * Binds HookOrchestrator to the PI scope's IPIService implementations and IHook hooks, adding no
 * behaviour of its own. The three order lists arrive from PIInstaller by parameter name, and the
 * hook and service lists are resolved as collections from the container.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PI.Core
{
    /// <summary>
    /// Starts the PI scope's services and hooks, the start screen's model among them.
    /// </summary>
    public class PIOrchestrator : HookOrchestrator<IPIService, IHook>
    {
        public PIOrchestrator(IReadOnlyList<IHook> hooks, IReadOnlyList<Type> preHookInitializationOrder, IReadOnlyList<Type> postHookInitializationOrder, IReadOnlyList<IPIService> services, IReadOnlyList<Type> initializationServiceOrder, IErrorManager errorManager, IFlowRegistry flowManager) : base(hooks, preHookInitializationOrder, postHookInitializationOrder, services, initializationServiceOrder, errorManager, flowManager)
        {
        }
    }
}
