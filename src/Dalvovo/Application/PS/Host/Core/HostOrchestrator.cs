/*
 * Host-side orchestrator; like ClientOrchestrator, it passes every constructor argument straight
 * to HookOrchestrator and adds only flow state changes. Completing initialization switches the
 * flow registry to Simulation, and finalizing switches it to ExitSimulation. In both cases the
 * change happens after the base method has run.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Application.Core;
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Host.Core
{
    public class HostOrchestrator : HookOrchestrator<ISimulationService, IHook>, IHostOrchestrator
    {
        public HostOrchestrator(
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
        /// Calling base first keeps the state change behind whatever the base completion does.
        /// </summary>
        protected override void InitializeComplete()
        {
            base.InitializeComplete();
            
            _flowManager.SetWorkflowState(WorkflowState.Simulation);
        }
        
        /// <summary>
        /// Mirrors InitializeComplete: base finalization first, then ExitSimulation on the flow
        /// registry.
        /// </summary>
        protected override void FinalizeOrchestrator()
        {
            base.FinalizeOrchestrator();
            
            _flowManager.SetWorkflowState(WorkflowState.ExitSimulation);
        }
    }
}
