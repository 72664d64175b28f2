// Stand-in for NodeCanvas.StateMachines (NodeCanvas state machines): the FSM graph, its action
// states and condition transitions, and the FSMOwner component that runs it. The asset lists
// its variables, its states (the first is where it starts) with their actions, and its
// transitions with their conditions (all must hold; none means at once). On each update the
// current state's actions run, then its transitions are checked in order and the first that
// holds is taken. Each state entered is logged.
using System;
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.StateMachines
{
    public class ActionState : Node, ITaskAssignable
    {
        public Task task { get; set; }
    }

    public class FSMConnection : Connection, ITaskAssignable
    {
        public Task task { get; set; }
    }

    public class FSM : Graph
    {
        [Serializable]
        private class StateData
        {
            public string name;
            public List<TaskData> actions = new List<TaskData>();
        }

        [Serializable]
        private class TransitionData
        {
            public string from, to;
            public List<TaskData> conditions = new List<TaskData>();
        }

        [SerializeField] private List<StateData> states = new List<StateData>();
        [SerializeField] private List<TransitionData> transitions = new List<TransitionData>();

        private ActionState _current;

        public string currentStateName => _current?.name;

        protected override void Build(Graph graph)
        {
            var fsm = (FSM)graph;
            foreach (var s in states)
            {
                var actions = s.actions.Select(CreateTask).Cast<ActionTask>().ToList();
                fsm.allNodes.Add(new ActionState { name = s.name, task = actions.Count == 0 ? null : new ActionList { actions = actions } });
            }
            foreach (var t in transitions)
            {
                var conditions = t.conditions.Select(CreateTask).Cast<ConditionTask>().ToList();
                fsm.connections.Add(new FSMConnection
                {
                    sourceNode = fsm.State(t.from),
                    targetNode = fsm.State(t.to),
                    task = conditions.Count == 0 ? null : conditions.Count == 1 ? conditions[0] : new ConditionList { conditions = conditions },
                });
            }
        }

        private ActionState State(string stateName)
            => allNodes.OfType<ActionState>().FirstOrDefault(n => n.name == stateName)
               ?? throw new InvalidOperationException($"{name} has no state {stateName}");

        internal override void StartGraph() => Enter(allNodes.OfType<ActionState>().FirstOrDefault());

        internal override void UpdateGraph()
        {
            if (_current == null) return;
            (_current.task as ActionTask)?.Execute();
            var taken = connections.OfType<FSMConnection>()
                .FirstOrDefault(c => c.sourceNode == _current && (c.task == null || ((ConditionTask)c.task).CheckCondition()));
            if (taken != null) Enter((ActionState)taken.targetNode);
            ClearEvents();
        }

        internal override void StopGraph() => Enter(null);

        private void Enter(ActionState state)
        {
            (_current?.task as ActionTask)?.Interrupt();
            _current = state;
            if (state == null) return;
            (state.task as ActionTask)?.Reset();
            Debug.Log($"[{agent.name}] {name} state {state.name}");
        }
    }

    public class FSMOwner : GraphOwner
    {
    }
}
