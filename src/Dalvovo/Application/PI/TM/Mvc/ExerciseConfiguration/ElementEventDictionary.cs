using Dalvovo.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    /// <summary>
    /// Asset listing which event types each kind of element can offer.
    /// </summary>
    [CreateAssetMenu(fileName = "ElementEventDictionary", menuName = "Scriptable Objects/ElementEventDictionary")]
    public class ElementEventDictionary : ScriptableObject 
    {
        [SerializeField] private SerializableDictionary<LocalElements, List<TMEventsEnum>> _eventDictionary;
        /// <summary>
        /// An element type absent from this dictionary has no event list to offer.
        /// </summary>
        public Dictionary<LocalElements, List<TMEventsEnum>> EventDictionary => _eventDictionary.Dictionary;
    }
}
