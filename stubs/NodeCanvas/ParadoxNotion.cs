// Stand-in for ParadoxNotion (the common core under NodeCanvas): the task attributes the
// project's tasks carry, and the graph event a GraphOwner sends.
using System;

namespace ParadoxNotion.Design
{
    /// <summary>Groups a task in the editor's task menu.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CategoryAttribute : Attribute
    {
        public readonly string category;
        public CategoryAttribute(string category) { this.category = category; }
    }

    /// <summary>The field must be given (a value or a blackboard variable).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute { }

    /// <summary>The parameter can only be bound to a blackboard variable.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class BlackboardOnlyAttribute : Attribute { }
}

namespace ParadoxNotion
{
    /// <summary>A named graph event with its value.</summary>
    public class EventData
    {
        public readonly string name;
        public readonly object value;

        public EventData(string name, object value)
        {
            this.name = name;
            this.value = value;
        }
    }
}
