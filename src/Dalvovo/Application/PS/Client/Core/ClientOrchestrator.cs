/*
 * Client-side orchestrator over simulation services and hooks. The constructor forwards the hooks,
 * their pre- and post-initialization orders, the services, the service order, the error manager
 * and the flow registry unchanged to HookOrchestrator. Its only additions move the flow state: to
 * Simulation once initialization completes, and to ExitSimulation once finalization ends.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Application.Core;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Client.Core
{
    public class ClientOrchestrator : HookOrchestrator<ISimulationService, IHook>, IClientOrchestrator
    {
        public ClientOrchestrator(
            IReadOnlyList<IHook> hooks, 
            IReadOnlyList<Type> preHookInitializationOrder, 
            IReadOnlyList<Type> postHookInitializationOrder,
            IReadOnlyList<ISimulationService> services,
            IReadOnlyList<Type> initializationServiceOrder,
            IErrorManager errorManager,
            IFlowRegistry flowManager) 
            :
            base(
                hooks, 
                preHookInitializationOrder, 
                postHookInitializationOrder, 
                services, 
                initializationServiceOrder,
                errorManager,
                flowManager)
        {
        }
        
        /// <summary>
        /// The base completion logic runs first, so the flow enters Simulation only after it
        /// returns.
        /// </summary>
        protected override void InitializeComplete()
        {
            base.InitializeComplete();
            
            _flowManager.SetWorkflowState(WorkflowState.Simulation);
        }
        
        /// <summary>
        /// ExitSimulation is set after base finalization returns, keeping the same base-then-state
        /// order as InitializeComplete.
        /// </summary>
        protected override void FinalizeOrchestrator()
        {
            base.FinalizeOrchestrator();
            
            _flowManager.SetWorkflowState(WorkflowState.ExitSimulation);
        }
    }
}
