/*
 * Condition that is true when the blackboard PIMode in valueA equals the Mode of the injected PI
 * manager. The manager arrives through VContainer injection into the private Resolve method, which
 * must run before the graph first checks this condition.
 */
using VContainer;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using NodeCanvas.Tasks.Conditions;
using Dalvovo.Application.PI.Core;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("✫ Dalvovo/Blackboard")]
    public class CheckPIMode : ConditionTask
    {
        [RequiredField]
        public BBParameter<PIMode> valueA;
        
        private IPIManager _instructorManager;
        
        [Inject]
        private void Resolve(IPIManager instructorManager)
        {
            _instructorManager = instructorManager;
        }

        protected override string info
        {
            get { return valueA + " == _instructorManager.Mode"; }
        }

        protected override bool OnCheck()
        {
            return valueA.value == _instructorManager.Mode;
        }
    }
}
