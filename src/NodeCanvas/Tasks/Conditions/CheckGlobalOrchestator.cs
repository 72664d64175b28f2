/*
 * Condition that passes once the injected application orchestrator reports IsReady. The
 * orchestrator reaches the private Resolve method through VContainer injection, which has to
 * happen before the first check because OnCheck reads it directly.
 */
using VContainer;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using NodeCanvas.Tasks.Conditions;
using Dalvovo.Application.Core.Orchestrator;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("✫ Dalvovo/Blackboard")]
    public class CheckGlobalOrchestator : ConditionTask
    {
        private IApplicationOrchestrator _globalOrchestrator;
        
        [Inject]
        private void Resolve(IApplicationOrchestrator globalOrchestrator)
        {
            _globalOrchestrator = globalOrchestrator;
        }

        protected override string info
        {
            get { return  "GlobalOrchestator Is Ready"; }
        }

        protected override bool OnCheck()
        {
            return _globalOrchestrator.IsReady;
        }
    }
}
