using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc
{
    /// <summary>
    /// Represents an event that triggers actions on an element.
    /// </summary>
    public class ElementEvent
    {
        private List<ElementAction> _actions = new List<ElementAction>();

        /// <summary>
        /// Gets the actions associated with this event.
        /// </summary>
        public IReadOnlyList<ElementAction> Actions => _actions;

        /// <summary>
        /// Adds an action to the event.
        /// </summary>
        /// <param name="action">The action to be added.</param>
        public void AddAction(ElementAction action)
        {
            _actions.Add(action);
        }

        /// <summary>
        /// Clears all actions from the event.
        /// </summary>
        public void ClearActions()
        {
            _actions.Clear();
        }

        /// <summary>
        /// Removes an action from the event at the specified index.
        /// </summary>
        /// <param name="index">The index of the action to be removed.</param>
        /// <returns>True if the action was successfully removed, otherwise false.</returns>
        public bool RemoveAction(int index)
        {
            // An index at or past the end is logged and returns false instead of throwing.
            if (_actions.Count <= index)
            {
                Debug.LogError("No action on ActionList index " + index);
                return false;
            }

            _actions.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Moves an action within the event from one index to the specified target index.
        /// </summary>
        /// <param name="index">The current index of the action to be moved.</param>
        /// <param name="move">The offset from the current index to the target index.</param>
        /// <returns>True if the action was successfully moved, otherwise false.</returns>
        public bool MoveAction(int index, int move)
        {
            // Only the target position is checked, and it must lie within 0..Count-1. This swaps
            // the two entries rather than shifting the ones between them: with [A,B,C], index 0
            // and move 2 give [C,B,A].
            if (_actions.Count > index + move && 0 <= index + move)
            {
                var moveAction = _actions[index + move];
                _actions[index + move] = _actions[index];
                _actions[index] = moveAction;
                return true;
            }

            Debug.LogError("Cant move to index" + (index + move));
            return false;
        }
    }
}
