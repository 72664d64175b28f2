/*
 * Applies road-surface events through MicroVerse road material overrides. Initialize finds a
 * RoadSystem in the scene, inactive ones included, and caches the RoadMaterialOverrideWrapper
 * components under it. A slippery-road event switches the secondary mask on for each cached
 * wrapper, and removing the event switches it off. ShutDown removes each event the caller lists.
 * Operations return a success flag with a message.
 */
using JBooth.MicroVerseCore;
using Dalvovo.Utils;
using System.Collections.Generic;

namespace Dalvovo.Application.PS.Services
{
    public class MicroverseManager
    {
        private EnvironmentDatabaseScriptable _enviroDDBB;
        private RoadSystem _roadSystem;
        /// <summary>
        /// Filled once by Initialize, so wrappers added afterwards are not seen; it stays null when
        /// no road system is found.
        /// </summary>
        private RoadMaterialOverrideWrapper[] _overs;

        public MicroverseManager(EnvironmentDatabaseScriptable enviroDDBB)
        {
            _enviroDDBB = enviroDDBB;
        }
        public bool Initialize()
        {
            // FindObjectsInactive.Include lets a disabled road system still be found.
            _roadSystem = UnityEngine.Object.FindAnyObjectByType<RoadSystem>(UnityEngine.FindObjectsInactive.Include);
            if (_roadSystem != null)
            {
                _overs = _roadSystem.GetComponentsInChildren<RoadMaterialOverrideWrapper>();
            }
            return _roadSystem != null;
        }

        /// <summary>
        /// Every listed event goes through RemoveRoadEvent; events without slippery-road data just
        /// return false, and all results are discarded.
        /// </summary>
        public void ShutDown(List<EnvironmentEventType> activeEvents)
        {
            foreach (var eventType in activeEvents)
            {
                RemoveRoadEvent(eventType);
            }
        }
        private bool TryGetFromDictionary<TKey, TValue>(SerializableDictionary<TKey, TValue> dictionary, TKey key, string label, out TValue value)
        {
            return dictionary.TryGetValue(key, out value);
        }

        public (bool, string) RunRoadEvent(EnvironmentEventType eventType)
        {
            bool success = false;

            if (!TryGetFromDictionary(_enviroDDBB.events, eventType, "EnviroEventScriptable", out var eventData))
            {
                return (false, $"[MicroVerseManager] No data found for {eventType} in WeatherEvents");
            }

            // Only slippery-road assets act; other event types, such as fog, fall to default and
            // return false.
            switch (eventData)
            {
                case EnvironmentSlipperyRoadEventScriptable slipperyRoadSc when slipperyRoadSc != null:
                    // With no cached wrappers, the event is reported as a problem even though its
                    // data exists.
                    if (_overs != null && _overs.Length != 0)
                    {
                        foreach (var over in _overs)
                        {
                            over.EnableSecondaryMask(true);
                        }   
                        success = true;
                    }
                   
                    break;

                default:
                    break;
            }
            return (success, success ? $"[{this}] Event triggered {eventData} like road event" : $"[{this}] Problem at trigger {eventData}");
        }

        public (bool, string) RemoveRoadEvent(EnvironmentEventType eventType)
        {
            bool success = false;

            if (!TryGetFromDictionary(_enviroDDBB.events, eventType, "EnviroEventScriptable", out var eventData))
            {
                return (false, $"[MicroVerseManager] No data found for {eventType} in WeatherEvents");
            }

            switch (eventData)
            {
                case EnvironmentSlipperyRoadEventScriptable slipperyRoadSc when slipperyRoadSc != null:
                // Mirrors RunRoadEvent, passing false to turn the secondary mask off on every
                // cached wrapper.
                if (_overs != null && _overs.Length != 0)
                {
                    foreach (var over in _overs)
                    {
                        over.EnableSecondaryMask(false);
                    }
                    success = true;
                }
                break;

                default:
                    break;
            }
            return (success, success ? $"[MicroVerseManager] Event {eventData} removed successfully" : $"[MicroVerseManager] Problem at remove {eventData}");
        }
    }
}
