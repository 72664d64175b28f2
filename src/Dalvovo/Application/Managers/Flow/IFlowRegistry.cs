/*
 * Lists the workflow stages from Start to End and declares the registry contract. Orchestrators
 * and scopes register as plain objects, and orchestrators are marked ready and later checked by
 * type. Events cover orchestrator reload, stop and readiness, and scope stop and reload.
 */
using System;

namespace Dalvovo.Application.Managers.Flow
{
    public enum WorkflowState 
    { 
        Start, 
        Login,
        Menu,
        LoadSimulation,
        Simulation,
        ExitSimulation,
        Results,
        End
    }

    public interface IFlowRegistry
    {
        public event Action<object> OnOrchestratorReload;
        public event Action<object> OnOrchestratorStop;
        public event Action<Type> OnOrchestratorReady;
        
        public event Action<object> OnScopeStop;
        public event Action<object> OnScopeReload;
        public void RegistryOrchestrator(object orchestrator) ;
        public void OrchestratorReady(object orchestrator);
        public bool IsOrchestratorReady(Type orchestratorType);

        public void RegistryScope(object scope);

        public void SetWorkflowState(WorkflowState state);
    }
}
