/*
 * The global services of the application scope start through HookOrchestrator's sequencing, with
 * the hooks run around them; this class only passes its inputs on to that base and adds the
 * IApplicationOrchestrator interface.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.Core.Orchestrator
{
    /// <summary>
    /// Starts the global services of the application scope with their hooks.
    /// </summary>
    public class ApplicationOrchestrator : HookOrchestrator<IGlobalService, IHook>, IApplicationOrchestrator
    {
        /// <summary>
        /// Each pre-hook and post-hook order list selects and orders its hooks, as
        /// initializationServiceOrder does for the services, and the error manager and flow
        /// registry are handed on for reporting and readiness.
        /// </summary>
        public ApplicationOrchestrator(IReadOnlyList<IHook> hooks, IReadOnlyList<Type> preHookInitializationOrder, IReadOnlyList<Type> postHookInitializationOrder, IReadOnlyList<IGlobalService> services, IReadOnlyList<Type> initializationServiceOrder, IErrorManager errorManager, IFlowRegistry flowManager) : base(hooks, preHookInitializationOrder, postHookInitializationOrder, services, initializationServiceOrder, errorManager, flowManager)
        {
        }
    }
}
