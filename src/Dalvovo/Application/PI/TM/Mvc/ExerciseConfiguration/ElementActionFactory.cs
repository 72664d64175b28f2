/*
 * Creates action models and action views for an event's action list, and both use one running ID
 * counter. Models come from the dictionary's delegates. Views are instantiated through the DI
 * resolver, so their [Inject] methods receive their dependencies.
 */
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    public class ElementActionFactory
    {
        private IObjectResolver _resolver;
        private ElementActionDictionary _actionDictionary;
        /// <summary>
        /// Starts at 0. Only InstantiateElementAction advances it, after passing on the current
        /// value, so the first view gets ID 0 and the next gets 1.
        /// </summary>
        private short _nextActionId;

        public ElementActionFactory(IObjectResolver resolver, ElementActionDictionary actionDictionary)
        {
            _resolver = resolver;
            _actionDictionary = actionDictionary;
        }

        public ElementAction CreateElementAction(TMActionEnum actionType)
        {
            if (_actionDictionary.ActionElementDictionary.TryGetValue(actionType, out var creator))
            {
                return creator.Invoke(_nextActionId);
            }
            Debug.LogError($"Tipo de acción no soportado: {actionType}");
            return null;
        }

        public void InstantiateElementAction(TMActionEnum actionType, Transform parent, TMEventsEnum eventType ,short elementID, string[] values)
        {
            // The indexer throws KeyNotFoundException when the prefab map lacks actionType.
            // CreateElementAction logs an error in that case instead.
            ElementActionView instantiatedObject = _resolver.Instantiate(_actionDictionary.ActionPrefabDictionary[actionType].gameObject, parent).GetComponent<ElementActionView>();
            instantiatedObject.Initialize(eventType, actionType ,_nextActionId++, elementID, values);
        }
    }
}
