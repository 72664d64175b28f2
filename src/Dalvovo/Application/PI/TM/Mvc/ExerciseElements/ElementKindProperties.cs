using System.Collections.Generic;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseElements
{
    public class ObjectProperty : ExampleProperty { }

    public class SpawnPointProperty : ExampleProperty { }

    public class TriggerProperty : ExampleProperty { }

    /// <summary>
    /// A route's name and visibility and its nodes in route order; the nodes' positions are kept
    /// by the map widgets.
    /// </summary>
    public class RouteProperty : ExampleProperty
    {
        private readonly List<RouteNodeProperty> _nodes = new List<RouteNodeProperty>();

        public IReadOnlyList<RouteNodeProperty> Nodes => _nodes;

        /// <summary>
        /// The node at index and those after it move up one place.
        /// </summary>
        public void InsertNode(int index)
        {
            _nodes.Insert(index, new RouteNodeProperty());
        }

        public void RemoveNode(int index)
        {
            _nodes.RemoveAt(index);
        }
    }

    /// <summary>
    /// One route node: the speed typed for it, as text; null until one is typed.
    /// </summary>
    public class RouteNodeProperty : ElementProperty
    {
        public string Speed { get; private set; }

        public void ChangeSpeed(string speed)
        {
            Speed = speed;
        }
    }
}
