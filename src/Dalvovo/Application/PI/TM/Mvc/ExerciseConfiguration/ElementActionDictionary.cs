/*
 * ScriptableObject asset that maps each action kind to two things. One is a view prefab assigned
 * in the Inspector. The other is a constructor delegate that builds the action model from a short
 * ID. ElementActionFactory reads both maps.
 */
using Dalvovo.Application.PI.TM.Mvc.ExerciseElements;
using Dalvovo.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseConfiguration
{
    [CreateAssetMenu(fileName = "ElementActionDictionary", menuName = "Scriptable Objects/ElementActionDictionary")]
    public class ElementActionDictionary : ScriptableObject
    {
        /// <summary>
        /// Editable in the Inspector; read through its Dictionary property.
        /// </summary>
        [SerializeField] private SerializableDictionary<TMActionEnum, ElementActionView> _actionPrefabDictionary;
        public Dictionary<TMActionEnum, ElementActionView> ActionPrefabDictionary => _actionPrefabDictionary.Dictionary;
        public Dictionary<TMActionEnum, Func<short, ElementAction>> ActionElementDictionary => _actionElementDictionary;
        /// <summary>
        /// Built in code and not serialized, so every asset holds these same eight entries. A kind
        /// missing here makes CreateElementAction log an error and return null.
        /// </summary>
        private Dictionary<TMActionEnum, Func<short, ElementAction>> _actionElementDictionary = new Dictionary<TMActionEnum, Func<short, ElementAction>>
        {
            {TMActionEnum.Hour, (id) => new HourAction(id)},
            {TMActionEnum.Weather, (id) => new WeatherAction(id)},
            {TMActionEnum.Image, (id) => new ImageAction(id)},
            {TMActionEnum.Timer, (id) => new TimerAction(id)},
            {TMActionEnum.Route, (id) => new RouteAction(id)},
            {TMActionEnum.Relocate, (id) => new RelocateAction(id)},
            {TMActionEnum.Audio, (id) => new AudioAction(id)},
            {TMActionEnum.Video, (id) => new VideoAction(id)},
        };
    }
}
