using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.TM.Mvc.ExerciseElements;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    /// <summary>
    /// Keeps the exercise's elements by the id of their map widget, with their properties, route
    /// nodes, events and actions, and sends the signals the configuration views wait for when one
    /// of them is added, moved or removed.
    /// </summary>
    public class ExerciseConfigurationModel
    {
        private readonly ElementFactory _elementFactory;
        private readonly ElementActionFactory _actionFactory;
        private readonly Dictionary<short, ExerciseElement> _elements = new Dictionary<short, ExerciseElement>();

        public Dictionary<short, ExerciseElement> Elements => _elements;

        /// <summary>
        /// The action factory must be the one the event views use, so that an action and its view
        /// get the same id.
        /// </summary>
        public ExerciseConfigurationModel(ElementFactory elementFactory, ElementActionFactory actionFactory)
        {
            _elementFactory = elementFactory;
            _actionFactory = actionFactory;
        }

        public void CreateElement(LocalElements elementType, short id, int prefabIndex)
        {
            _elements[id] = _elementFactory.CreateElement(elementType, prefabIndex);
        }

        /// <summary>
        /// The element's property panel closes on the RemovePropertySignal.
        /// </summary>
        public void RemoveElement(short id)
        {
            if (_elements.Remove(id))
                SignalHub.GetSignal<RemovePropertySignal>().Dispatch(id);
        }

        public void RemoveElementList()
        {
            foreach (var id in _elements.Keys.ToList())
                RemoveElement(id);
        }

        /// <summary>
        /// Name takes a string and Visible a bool; a property the element lacks is ignored.
        /// </summary>
        public void UpdateProperty(short id, TMPropertyEnum propertyType, object value)
        {
            var property = _elements[id].ElementProperty;
            if (propertyType == TMPropertyEnum.Name && property is INameProperty name)
                name.ChangeName((string)value);
            else if (propertyType == TMPropertyEnum.Visible && property is IVisibleProperty visible)
                visible.ToggleVisibility((bool)value);
        }

        public void UpdateSecondaryProperty(short id, short nodeId, TMPropertyEnum propertyType, string value)
        {
            if (propertyType == TMPropertyEnum.Speed)
                Route(id).Nodes[nodeId].ChangeSpeed(value);
        }

        /// <summary>
        /// Inserts the node at nodeId: at the end for an appended node, in the middle otherwise.
        /// </summary>
        public void AddRouteNode(short id, short nodeId)
        {
            Route(id).InsertNode(nodeId);
        }

        /// <summary>
        /// The route panel answers with the node's panel and AddRouteNode, and the panels of the
        /// later nodes renumber, so the node is recorded once.
        /// </summary>
        public void AddMiddleRouteNode(short id, short nodeId)
        {
            SignalHub.GetSignal<AddMiddleRouteNodeSignal>().Dispatch(id, nodeId);
        }

        /// <summary>
        /// The later nodes move down one place, and so do their panels.
        /// </summary>
        public void RemoveRouteNode(short id, short nodeId)
        {
            Route(id).RemoveNode(nodeId);
            SignalHub.GetSignal<RemoveVisualRouteNodeSignal>().Dispatch(id, nodeId);
        }

        /// <summary>
        /// An unknown name or an event the element already has adds nothing.
        /// </summary>
        public void AddEvent(string eventName, short id)
        {
            if (Enum.TryParse(eventName, out TMEventsEnum eventType) && _elements[id].AddEvent(eventType))
                SignalHub.GetSignal<AddEventSignal>().Dispatch(eventType, id);
        }

        public void RemoveEvent(TMEventsEnum eventType, short id)
        {
            if (_elements[id].Events.Remove(eventType))
                SignalHub.GetSignal<RemoveEventSignal>().Dispatch(eventType, id);
        }

        /// <summary>
        /// The action is appended with the factory's next id, the one its view is given next.
        /// </summary>
        public void AddAction(TMActionEnum actionType, TMEventsEnum eventType, short id)
        {
            var action = _actionFactory.CreateElementAction(actionType);
            if (action != null)
                _elements[id].Events[eventType].AddAction(action);
        }

        public void RemoveAction(TMEventsEnum eventType, int index, short id)
        {
            if (_elements[id].Events[eventType].RemoveAction(index))
                SignalHub.GetSignal<RemoveActionSignal>().Dispatch(eventType, index, id);
        }

        /// <summary>
        /// The action at index swaps places with the one move places away, and both views follow.
        /// </summary>
        public void MoveAction(int move, int index, TMEventsEnum eventType, short id)
        {
            var elementEvent = _elements[id].Events[eventType];
            if (!elementEvent.MoveAction(index, move))
                return;

            var signal = SignalHub.GetSignal<MoveActionSignal>();
            signal.Dispatch(eventType, elementEvent.Actions[index + move].Id, index + move, id);
            signal.Dispatch(eventType, elementEvent.Actions[index].Id, index, id);
        }

        /// <summary>
        /// Every action of the event can move up but the first and down but the last. An element
        /// or event already removed has nothing to update.
        /// </summary>
        public void UpdateActionMobility(TMEventsEnum eventType, short id)
        {
            if (!_elements.TryGetValue(id, out var element) || !element.Events.TryGetValue(eventType, out var elementEvent))
                return;

            var actions = elementEvent.Actions;
            for (int i = 0; i < actions.Count; i++)
                SignalHub.GetSignal<UpdateActionMobilitySignal>().Dispatch(actions[i].Id, i > 0, i < actions.Count - 1);
        }

        public void UpdateActionValues(string value, int index, TMEventsEnum eventType, short actionId, short id)
        {
            _elements[id].Events[eventType].Actions.First(action => action.Id == actionId).SetValues(value, index);
        }

        private RouteProperty Route(short id) => (RouteProperty)_elements[id].ElementProperty;
    }
}
