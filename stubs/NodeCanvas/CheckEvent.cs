// Stand-in for NodeCanvas's included CheckEvent condition (NodeCanvas.Tasks.Conditions): true
// on the graph update that has received an event of that name through GraphOwner.SendEvent.
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Conditions
{
    public class CheckEvent : ConditionTask
    {
        [RequiredField]
        public BBParameter<string> eventName;

        protected override string info => "[" + eventName + "]";

        protected override bool OnCheck() => ownerGraph.HasEvent(eventName.value);
    }
}
