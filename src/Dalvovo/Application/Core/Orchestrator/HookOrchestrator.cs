/*
 * Builds one scope's initialization sequence: its own hooks before and after the base
 * orchestrator's services, both sets chosen and ordered by type lists such as those in
 * InitializationList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.Core.Orchestrator
{
    /// <summary>
    /// Runs the hooks of the pre-hook order, then the services, then the hooks of the post-hook
    /// order, each list selecting and ordering its steps.
    /// </summary>
    public abstract class HookOrchestrator<TService, THook> : BaseOrchestrator<TService> where TService : IService where THook : IHook
    {
        private readonly List<Step> _preHooks;
        private readonly List<Step> _postHooks;

        protected HookOrchestrator(IReadOnlyList<IHook> hooks, IReadOnlyList<Type> preHookInitializationOrder, IReadOnlyList<Type> postHookInitializationOrder, IReadOnlyList<TService> services, IReadOnlyList<Type> initializationServiceOrder, IErrorManager errorManager, IFlowRegistry flowManager)
            : base(services, initializationServiceOrder, errorManager, flowManager)
        {
            // Only hooks of this orchestrator's THook kind are kept, and each of the two type
            // lists then picks and orders its steps from them.
            var ownHooks = hooks.OfType<THook>().Cast<IHook>().ToList();
            _preHooks = Ordered(ownHooks, preHookInitializationOrder).Select(HookStep).ToList();
            _postHooks = Ordered(ownHooks, postHookInitializationOrder).Select(HookStep).ToList();
        }

        /// <summary>
        /// In the TM editor scope, for example, SceneryHook runs first, then ITMCameraService, then
        /// TMEditorModel.
        /// </summary>
        protected override IEnumerable<Step> Steps => _preHooks.Concat(Services).Concat(_postHooks);
    }
}
