// Stand-in for NodeCanvas.Framework (NodeCanvas graph framework): tasks (conditions, actions
// and their lists), the nodes and connections tasks are assigned to, graphs with their own
// variables and events, graph owners, and BBParameters. A BBParameter holds its own value or,
// bound to a variable by name, reads and writes that variable of the graph running its task.
// A graph asset is a ScriptableObject asset file; each owner runs its own copy, built on Awake,
// whose tasks are created from the asset's task entries: { "task": type name, "parameters":
// { field: text } }, where "$name" binds a BBParameter to the graph variable name and any other
// text is the value (an enum by name).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ParadoxNotion;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public abstract class Task
    {
        internal const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>The graph running the task.</summary>
        public Graph ownerGraph { get; private set; }

        /// <summary>What the task does, as the editor shows it.</summary>
        protected virtual string info => GetType().Name;

        public override string ToString() => info;

        /// <summary>Binds the task's parameters to the graph's variables.</summary>
        internal virtual void SetOwner(Graph graph)
        {
            ownerGraph = graph;
            for (var t = GetType(); t != typeof(Task); t = t.BaseType)
                foreach (var field in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                    if (field.GetValue(this) is BBParameter parameter) parameter.Bind(graph);
        }
    }

    public abstract class ConditionTask : Task
    {
        protected virtual bool OnCheck() => true;

        public bool CheckCondition() => OnCheck();
    }

    /// <summary>
    /// An action runs from OnExecute until EndAction; OnUpdate is called on every update while it
    /// runs, the first one right after OnExecute. OnStop ends it, or its state being left.
    /// </summary>
    public abstract class ActionTask : Task
    {
        private bool _finished;

        public bool isRunning { get; private set; }

        protected virtual void OnExecute() { }
        protected virtual void OnUpdate() { }
        protected virtual void OnStop() { }

        public void EndAction(bool success = true)
        {
            if (!isRunning) return;
            isRunning = false;
            _finished = true;
            OnStop();
        }

        internal void Reset() => _finished = false;

        internal bool Execute()
        {
            if (_finished) return false;
            if (!isRunning)
            {
                isRunning = true;
                OnExecute();
            }
            if (isRunning) OnUpdate();
            return isRunning;
        }

        internal void Interrupt()
        {
            if (!isRunning) return;
            isRunning = false;
            OnStop();
        }
    }

    /// <summary>An action whose agent is the component of type T on the graph's owner.</summary>
    public abstract class ActionTask<T> : ActionTask where T : class
    {
        protected T agent => ownerGraph.agent.GetComponent<T>();
    }

    /// <summary>Runs its actions side by side; it ends when all have ended.</summary>
    public class ActionList : ActionTask
    {
        public List<ActionTask> actions = new List<ActionTask>();

        internal override void SetOwner(Graph graph)
        {
            base.SetOwner(graph);
            foreach (var action in actions) action.SetOwner(graph);
        }

        protected override void OnExecute()
        {
            foreach (var action in actions) action.Reset();
        }

        protected override void OnUpdate()
        {
            bool running = false;
            foreach (var action in actions) running |= action.Execute();
            if (!running) EndAction();
        }

        protected override void OnStop()
        {
            foreach (var action in actions) action.Interrupt();
        }
    }

    /// <summary>True when all its conditions are.</summary>
    public class ConditionList : ConditionTask
    {
        public List<ConditionTask> conditions = new List<ConditionTask>();

        internal override void SetOwner(Graph graph)
        {
            base.SetOwner(graph);
            foreach (var condition in conditions) condition.SetOwner(graph);
        }

        protected override bool OnCheck() => conditions.All(c => c.CheckCondition());
    }

    public interface ITaskAssignable
    {
        Task task { get; set; }
    }

    public abstract class Node
    {
        public string name { get; set; }
    }

    public abstract class Connection
    {
        public Node sourceNode { get; set; }
        public Node targetNode { get; set; }
    }

    public abstract class Graph : ScriptableObject
    {
        [Serializable]
        protected class TaskData
        {
            public string task;
            public Dictionary<string, string> parameters = new Dictionary<string, string>();
        }

        [Serializable]
        private class VariableData
        {
            public string name;
            public Type valueType;
            public string value;
        }

        [SerializeField] private List<VariableData> variables = new List<VariableData>();

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly List<EventData> _events = new List<EventData>();
        protected readonly List<Connection> connections = new List<Connection>();

        public List<Node> allNodes { get; } = new List<Node>();

        /// <summary>The owner running this graph.</summary>
        public GraphOwner agent { get; private set; }

        public Connection[] GetAllConnections() => connections.ToArray();

        /// <summary>The owner's own copy of this graph asset, with new tasks.</summary>
        internal Graph CreateRuntimeGraph(GraphOwner owner)
        {
            var graph = (Graph)CreateInstance(GetType());
            graph.name = name;
            graph.agent = owner;
            foreach (var v in variables) graph._values[v.name] = Parse(v.value, v.valueType);
            Build(graph);
            foreach (var task in graph.allNodes.Concat<object>(graph.connections).OfType<ITaskAssignable>().Select(t => t.task))
                task?.SetOwner(graph);
            return graph;
        }

        /// <summary>Fills the new graph with the nodes and connections of this asset.</summary>
        protected abstract void Build(Graph graph);

        internal abstract void StartGraph();
        internal abstract void UpdateGraph();
        internal abstract void StopGraph();

        protected static Task CreateTask(TaskData data)
        {
            var task = (Task)Activator.CreateInstance(AssetFiles.FindType(data.task), true);
            foreach (var (fieldName, text) in data.parameters)
            {
                var field = task.GetType().GetField(fieldName, Task.Fields)
                            ?? throw new InvalidOperationException($"{data.task} has no field {fieldName}");
                if (!typeof(BBParameter).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(task, Parse(text, field.FieldType));
                    continue;
                }
                var parameter = (BBParameter)(field.GetValue(task) ?? Activator.CreateInstance(field.FieldType));
                if (text.StartsWith("$")) parameter.name = text.Substring(1);
                else parameter.SetValue(Parse(text, parameter.valueType));
                field.SetValue(task, parameter);
            }
            return task;
        }

        internal static object Parse(string text, Type type)
            => type.IsEnum ? Enum.Parse(type, text) : type == typeof(string) || type == typeof(object) ? text
                : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

        internal object GetVariable(string variable)
            => _values.TryGetValue(variable, out var value) ? value : throw new KeyNotFoundException($"{name} has no variable {variable}");

        internal void SetVariable(string variable, object value)
        {
            GetVariable(variable);
            _values[variable] = value;
        }

        /// <summary>Kept until the end of the graph's next update, for the conditions checking it.</summary>
        public void SendEvent(EventData data) => _events.Add(data);

        /// <summary>Whether an event of that name came; every condition checking during this update sees it.</summary>
        internal bool HasEvent(string eventName) => _events.Exists(e => e.name == eventName);

        protected void ClearEvents() => _events.Clear();
    }

    /// <summary>Runs its own copy of the assigned graph: started when enabled, updated each frame.</summary>
    public abstract class GraphOwner : MonoBehaviour
    {
        public Graph graph;

        protected virtual void Awake()
        {
            if (graph != null) graph = graph.CreateRuntimeGraph(this);
        }

        protected virtual void OnEnable() => graph?.StartGraph();

        protected virtual void Update() => graph?.UpdateGraph();

        protected virtual void OnDisable() => graph?.StopGraph();

        public void SendEvent<T>(string eventName, T eventValue, object sender) => graph?.SendEvent(new EventData(eventName, eventValue));
    }

    public abstract class BBParameter
    {
        protected Graph _graph;

        /// <summary>The name of the graph variable it is bound to, or null.</summary>
        public string name { get; set; }

        internal virtual Type valueType => typeof(object);

        internal void Bind(Graph graph) => _graph = graph;

        protected abstract object objectValue { get; set; }

        public void SetValue(object value) => objectValue = value;

        public override string ToString() => name != null ? "$" + name : objectValue?.ToString() ?? "null";
    }

    public class BBParameter<T> : BBParameter
    {
        private T _value;

        public BBParameter() { }

        internal override Type valueType => typeof(T);

        public T value
        {
            get => name == null ? _value : (T)_graph.GetVariable(name);
            set
            {
                if (name == null) _value = value;
                else _graph.SetVariable(name, value);
            }
        }

        protected override object objectValue
        {
            get => value;
            set => this.value = (T)value;
        }
    }
}

namespace NodeCanvas.Framework.Internal
{
    /// <summary>A parameter of any type, given by the type its variable must have.</summary>
    public class BBObjectParameter : BBParameter<object>
    {
        private readonly Type _type;

        public BBObjectParameter() : this(typeof(object)) { }

        public BBObjectParameter(Type type) { _type = type; }

        internal override Type valueType => _type;
    }
}
