/*
 * Binds HookOrchestrator to the instructor scope's IInstructorService implementations and IHook
 * hooks without adding behaviour. Its three order lists are supplied by InstructorInstaller by
 * parameter name, so renaming one of these constructor parameters leaves it unbound.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PI.Instructor.Core
{
    /// <summary>
    /// Starts the instructor scope's services, the network service among them, then the missions
    /// screen's model.
    /// </summary>
    public class InstructorOrchestrator : HookOrchestrator<IInstructorService, IHook>
    {
        public InstructorOrchestrator(IReadOnlyList<IHook> hooks, IReadOnlyList<Type> preHookInitializationOrder, IReadOnlyList<Type> postHookInitializationOrder, IReadOnlyList<IInstructorService> services, IReadOnlyList<Type> initializationServiceOrder, IErrorManager errorManager, IFlowRegistry flowManager) : base(hooks, preHookInitializationOrder, postHookInitializationOrder, services, initializationServiceOrder, errorManager, flowManager)
        {
        }
    }
}
