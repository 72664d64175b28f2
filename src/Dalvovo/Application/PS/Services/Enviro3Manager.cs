/*
 * Drives a scene copy of the Enviro manager and the TVE global settings from entries in an
 * environment database. Initialize must run first: it instantiates the manager prefab and takes
 * the TVE singleton. The day-phase and weather-change methods refuse to act until the manager
 * exists. Weather entries are cloned before being applied, and a WeatherCopy keeps the clone
 * beside its database asset. Fog events therefore edit only the clone, and removing them restores
 * the asset's fog setting. Public operations report a success flag with a message rather than
 * throwing.
 */
using Enviro;
using System;
using Dalvovo.Utils;
using TheVisualEngine;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Pairs a database weather asset with the clone that was applied. Reset only points
    /// copyWeather back at the asset and does not destroy the clone, so SetWeather destroys the
    /// clone before calling Reset.
    /// </summary>
    public class WeatherCopy
    {
        public EnviroWeatherType originalWeather;
        public EnviroWeatherType copyWeather;
        public void Reset()
        {
            copyWeather = originalWeather;
        }
    }
    public class Enviro3Manager
    {
        private readonly EnviroManager _enviroManagerPrefab;
        private EnvironmentDatabaseScriptable _enviroDDBB;

        private EnviroManager _enviroManager;
        /// <summary>
        /// Stays null until the first successful weather change, and fog events need it, so they
        /// fail before any weather has been applied.
        /// </summary>
        private WeatherCopy _currentWeather = null;
        private TVEManager _tveManager;

        public Enviro3Manager(EnviroManager enviroManagerPrefab, EnvironmentDatabaseScriptable enviroDDBB)
        {
            _enviroManagerPrefab = enviroManagerPrefab;
            _enviroDDBB = enviroDDBB;
        }
        public bool Initialize()
        {
            // Success needs both the instantiated manager and an existing TVEManager instance; on
            // a false result, whatever was obtained still stays in the fields.
            _enviroManager = UnityEngine.Object.Instantiate(_enviroManagerPrefab);
            _tveManager = TVEManager.Instance;

            return _enviroManager != null && _tveManager != null;
        }

        public void ShutDown()
        {
            // Points the pair back at the asset before the manager object is destroyed; if no
            // weather has been applied yet, there is nothing to reset.
            _currentWeather?.Reset();
            UnityEngine.Object.Destroy(_enviroManager.gameObject);
        }

        /// <summary>
        /// Returns the dictionary's TryGetValue result, with value left at its default on a miss.
        /// </summary>
        private bool TryGetFromDictionary<TKey, TValue>(SerializableDictionary<TKey, TValue> dictionary, TKey key, string label, out TValue value)
        {
            return dictionary.TryGetValue(key, out value);
        }

        public (bool, string) SwitchDayPhase(DayPhaseType phase)
        {
            if (_enviroManager == null)
            {
                return (false, $"[{this}] Environment not initialized");
            }

            if (!TryGetFromDictionary(_enviroDDBB.dayPhases, phase, nameof(EnvironmentDayPhasesScriptable), out var data))
            {
                return (false, $"[{this}] No data found for {phase} in the DayPhases");
            }

            SetDayPhase(data);
            return (true, $"Changed to {phase}");
        }

        private void SetDayPhase(EnvironmentDayPhasesScriptable dayPhaseData)
        {
            // The date is kept; only minute and hour come from the entry and the second is zero.
            // Example: hour 18, minute 30 sets the clock to 18:30 of the same day.
            int years = _enviroManager.Time.years;
            int months = _enviroManager.Time.months;
            int days = _enviroManager.Time.days;
            _enviroManager?.Time.SetDateTime(0, dayPhaseData.daytime.minute, dayPhaseData.daytime.hour, days, months, years);
        }

        /// <summary>
        /// Picks the Enviro weather type for a weather kind and intensity. Kinds without intensity
        /// take their single type and accept only None, so Sunny with None applies and Sunny with
        /// Low fails. Graded kinds take the asset for the requested level, and a missing asset or
        /// None gives no type and a failure. For example, Rain with Moderate applies the moderate
        /// asset, while Rain with None fails.
        /// </summary>
        public (bool, string) ChangeWeather(WeatherType weather, WeatherIntensityType intensity)
        {
            if (_enviroManager == null)
            {
                return (false, $"[{this}] Environment not initialized");
            }

            if (!TryGetFromDictionary(_enviroDDBB.baseWeather, weather, "EnvironmentWeatherEntry", out var data))
            {
                return (false, $"[{this}] No data found for {weather} in the Weather");
            }

            EnviroWeatherType weatherType = null;

            // usesIntensity is set by NotifyAddedToDatabase and is true for Rain, Hail and Snow.
            if (!data.usesIntensity)
            {
                weatherType = data.singleWeatherType;

                if (intensity != WeatherIntensityType.None)
                {
                    return (false, $" {weather} have not an intensity {intensity}");
                }

                SetWeather(weatherType);
                return (true, $"Changed to {weather} with intensity {intensity}");
            }

            switch (intensity)
            {
                case WeatherIntensityType.Low:
                    if (data.lowWeatherType != null) weatherType = data.lowWeatherType;
                    break;
                case WeatherIntensityType.Moderate:
                    if (data.moderateWeatherType != null) weatherType = data.moderateWeatherType;
                    break;
                case WeatherIntensityType.High:
                    if (data.hightWeatherType != null) weatherType = data.hightWeatherType;
                    break;
                default:
                    weatherType = null;
                    break;
            }

            if (weatherType == null)
            {
                return (false, $"[{this}] No EnviroWeatherType found to apply");
            }

            SetWeather(weatherType);

            return (true, $"Changed to {weather} with intensity {intensity}");
        }
        
        private void SetWeather(EnviroWeatherType weatherType)
        {
            if (_currentWeather != null)
            {
                // Destroys the previous clone and resets the pair before the new clone replaces it.
                UnityEngine.Object.Destroy(_currentWeather.copyWeather);
                _currentWeather.Reset();
            }

            // The clone, not the database asset, goes to Enviro, so later fog assignments change
            // the clone's field and leave the asset as it is.
            var copyWeatherType = UnityEngine.Object.Instantiate(weatherType);
            _enviroManager?.Weather.ChangeWeather(copyWeatherType);
            // The TVE globals follow the applied clone's overrides: the snow target sets overlay
            // intensity, the wetness target sets wetness and the wind speed sets motion control.
            _tveManager.globalAtmoData.overlayIntensity = copyWeatherType.environmentOverride.snowTarget;
            _tveManager.globalAtmoData.wetnessIntensity = copyWeatherType.environmentOverride.wetnessTarget;
            _tveManager.motionControl = copyWeatherType.environmentOverride.windSpeed;


            _currentWeather = new WeatherCopy
            {
                originalWeather = weatherType,
                copyWeather = copyWeatherType
            };
        }

        /// <summary>
        /// Looks up the event asset and acts only on fog events while a weather clone exists. Any
        /// other event type found in the database, or a fog event before any weather change,
        /// returns false with the problem message.
        /// </summary>
        public (bool, string) RunWeatherEvent(EnvironmentEventType eventType)
        {
            bool success = false;

            if (!TryGetFromDictionary(_enviroDDBB.events, eventType, "EnviroEventScriptable", out var eventData))
            {
                return (false, $"[{this}] No data found for {eventType} in WeatherEvents");
            }
            switch (eventData)
            {
                // The applied weather and the asset's entry must both be present; otherwise the
                // event falls to default and reports a problem.
                case EnvironmentFogEventScriptable fogSc when _currentWeather != null && fogSc.entry != null:
                    _currentWeather.copyWeather.fogOverride = fogSc.fogOverride;
                    success = true;
                    break;

                default:
                    break;
            }

            return (success, success ? $"[{this}] Event triggered {eventData} like weather event" : $"[{this}] Problem at trigger {eventData}");
        }

        public (bool, string) RemoveWeatherEvent(EnvironmentEventType eventType)
        {
            bool success = false;

            if (!TryGetFromDictionary(_enviroDDBB.events, eventType, "EnviroEventScriptable", out var eventData))
            {
                return (false, $"[{this}] No data found for {eventType} in WeatherEvents");
            }
            switch (eventData)
            {
                case EnvironmentFogEventScriptable fogSc when _currentWeather != null && fogSc.entry != null:
                    // Copies the fog override from the asset the clone was made from, undoing
                    // RunWeatherEvent's assignment.
                    _currentWeather.copyWeather.fogOverride = _currentWeather.originalWeather.fogOverride;
                    success = true;
                    break;

                default:
                    break;
            }

            return (success, success ? $"[{this}] Event {eventData} removed successfully" : $"[{this}] Problem at remove {eventData}");
        }
    }
}
