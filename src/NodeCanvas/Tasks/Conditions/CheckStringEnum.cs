/*
 * Condition comparing a blackboard string with the text of an enum value held in a blackboard
 * variable.
 */
using VContainer;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion;
using ParadoxNotion.Design;
using NodeCanvas.Tasks.Conditions;
using Dalvovo.Application.PI.Core;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("✫ Dalvovo/Blackboard")]
    public class CheckStringEnum : ConditionTask
    {
        [BlackboardOnly]
        public BBObjectParameter valueB = new BBObjectParameter(typeof(System.Enum));
        
        [RequiredField]
        public BBParameter<string> valueA;
        
        protected override string info
        {
            // The null-conditional lets the label render while valueB holds no value yet.
            get { return valueA + " == " + valueB.value?.ToString(); }
        }

        protected override bool OnCheck()
        {
            // Enum ToString gives the member name, so a valueA of "Client" matches an enum value
            // named Client; the string comparison is case-sensitive.
            return valueA.value == valueB.value.ToString();
        }
    }
}
