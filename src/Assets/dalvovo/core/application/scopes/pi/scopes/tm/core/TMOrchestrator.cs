/*
 * Binds the generic hook orchestrator to training manager services and passes every constructor
 * argument unchanged to the base class.
 */
using System.Collections.Generic;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services;

namespace Assets.dalvovo.core.application.scopes.pi.scopes.tm.core
{
    public class TMOrchestrator : HookOrchestrator<ITMService, IHook>, ITMOrchestrator
    {
        /// <summary>
        /// The three type lists set the order in which pre-hooks, post-hooks and services are
        /// initialized. The installer supplies them by parameter name, so renaming these parameters
        /// breaks that registration.
        /// </summary>
        public TMOrchestrator(
            IReadOnlyList<IHook> hooks,
            IReadOnlyList<System.Type> preHookInitializationOrder,
            IReadOnlyList<System.Type> postHookInitializationOrder,
            IReadOnlyList<ITMService> services,
            IReadOnlyList<System.Type> initializationServiceOrder,
            IErrorManager errorManager,
            IFlowRegistry flowManager
        )
            : base(hooks, preHookInitializationOrder, postHookInitializationOrder, services, initializationServiceOrder, errorManager, flowManager)
        {
        }
    }
}
