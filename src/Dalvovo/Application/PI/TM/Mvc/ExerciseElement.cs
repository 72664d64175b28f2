/*
 * Models an element placed in an exercise: its element type, a prefab index chosen at creation, a
 * typed property object and at most one event per event kind. The generic subclass fixes the
 * property type and sets all three values in its constructor, while the non-generic base lets
 * callers read the property as the common ElementProperty.
 */
using System.Collections.Generic;
using Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration;
using Dalvovo.Application.PI.TM.Mvc.ExerciseElements;

namespace Dalvovo.Application.PI.TM.Mvc
{
    public abstract class ExerciseElement
    {
        protected Dictionary<TMEventsEnum, ElementEvent> _events = new Dictionary<TMEventsEnum, ElementEvent>();

        protected LocalElements _elementType;
        protected int _prefabIndex;

        public Dictionary<TMEventsEnum, ElementEvent> Events { get => _events; }
        public abstract ElementProperty ElementProperty { get; }
        public LocalElements ElementType { get => _elementType; }
        public int PrefabIndex { get => _prefabIndex; }

        public bool AddEvent(TMEventsEnum eventType)
        {
            // Duplicate event kinds are refused, and false tells the caller that nothing was
            // added.
            if (_events.ContainsKey(eventType)) return false;

            _events.Add(eventType, new ElementEvent());

            return true;
        }
    }

    public abstract class ExerciseElement<TProperty> : ExerciseElement where TProperty : ElementProperty
    {
        protected TProperty _elementProperty;
        public override ElementProperty ElementProperty { get => _elementProperty; }

        public ExerciseElement(TProperty property, LocalElements type, int prefabIndex)
        {
            _elementProperty = property;
            _elementType = type;
            _prefabIndex = prefabIndex;
        }
    }
}
