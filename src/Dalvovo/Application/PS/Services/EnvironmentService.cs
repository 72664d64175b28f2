/*
 * Drives the simulator's day phase, weather, weather intensity and toggleable environment events.
 * Each request is checked against the product's availability lists and then passed to one of two
 * managers: an Enviro manager for day phase, weather and fog, or a Microverse manager for road
 * events. Initialize builds both managers, then applies the session's environment settings as the
 * starting state. Every accepted change is recorded in one shared EnvironmentConfig instance, and
 * that same object is handed to OnEnvironmentChanged listeners. Weather must be settled before
 * intensity, because intensity choices are checked against the currently recorded weather.
 */
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.Managers.Product;
using Dalvovo.Application.Services;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Initialize reads both injected managers, so Resolve must have run before it.
    /// </summary>
    public class EnvironmentService : BaseMonoService, IEnvironmentService
    {
        [SerializeField]
        private Enviro.EnviroManager _enviroManagerPrefab;

        /// <summary>
        /// The same database feeds both managers and is also read directly for the
        /// incompatible-events table.
        /// </summary>
        [SerializeField]
        private EnvironmentDatabaseScriptable _enviroDDBB;

        IProductManager _productManager;
        ISessionManager _sessionManager;
        
        /// <summary>
        /// Created in Initialize and set to null in Shutdown.
        /// </summary>
        Enviro3Manager _enviroManager;

        MicroverseManager _roadManager;

        /// <summary>
        /// The same instance is raised with every OnEnvironmentChanged, so listeners that keep it
        /// see later changes too. Its events list is the record of which events are active.
        /// </summary>
        private readonly EnvironmentConfig _currentConfig = new EnvironmentConfig();
        /// <summary>
        /// Null when no product manager was injected or its info has no availability. Every public
        /// change method then only logs a warning and does nothing.
        /// </summary>
        private EnvironmentAvailability _environmentAvailability;

        public event EnvironmentChanged OnEnvironmentChanged;
        
        [Inject]
        public void Resolve(IProductManager productManager, ISessionManager sessionManager)
        {
            _productManager = productManager;
            _sessionManager = sessionManager;
        }

        public override void Initialize()
        {
            _environmentAvailability = _productManager?.Info.EnvironmentAvailability;
            // Both managers are built fresh on each Initialize from the same database.
            _enviroManager = new Enviro3Manager(_enviroManagerPrefab, _enviroDDBB);
            _roadManager = new MicroverseManager(_enviroDDBB);
            

            // A failed start is reported to the base service as a critical configuration error.
            if (!_enviroManager.Initialize())
                RaiseServiceFailed(ServiceFailedReason.ConfigurationError, ServiceFailedSeverity.Critical, $"[{this}] Can not initialize Enviro manager");

            if (!_roadManager.Initialize())
                RaiseServiceFailed(ServiceFailedReason.ConfigurationError, ServiceFailedSeverity.Critical, $"[{this} ]Can not initialize road manager");

            // Defaults come from the session, so the session's SimulatorInfo must already be
            // filled in here.
            ApplyDefaultConfiguration();
            
            RaiseServiceReady(this);
        }

        private void ApplyDefaultConfiguration()
        {
            // Only these three settings come from the session, and ApplyConfiguration ignores any
            // events a config carries.
            EnvironmentConfig defaultConfig = new EnvironmentConfig()
            {
                dayPhase = _sessionManager.SimulatorInfo.EnvironmentSettings.DayPhase,
                weather = _sessionManager.SimulatorInfo.EnvironmentSettings.Weather,
                weatherIntensity = _sessionManager.SimulatorInfo.EnvironmentSettings.IntensityWeather
            };

            ApplyConfiguration(defaultConfig);
        }

        /// <summary>
        /// Order matters. Day phase comes first, then weather, which picks that weather's first
        /// allowed intensity. Last comes the requested intensity, which is validated against the
        /// weather just set. If the weather step is refused, the intensity is checked against the
        /// previous weather instead.
        /// </summary>
        private void ApplyConfiguration(EnvironmentConfig config)
        {
            if (config == null)
            {
                UnityEngine.Debug.LogWarning($"[{this}] Tried to apply null environment config");
                return;
            }

            // Forced, so a value equal to the field's default still reaches Enviro.
            ChangeDayPhase(config.dayPhase, true);
            ChangeWeather(config.weather, true);
            // Not forced, so if the weather step already chose this intensity it only logs that
            // the intensity is current.
            ChangeWeatherIntensity(config.weatherIntensity);
            // Events are removed last, so an applied configuration starts with no fog or road
            // events, except any whose removal fails.
            ResetEvents();
        }

        /// <summary>
        /// Unforced, so fields equal to the current state are skipped with a warning, and events in
        /// the config are not applied. The config must not be null, since no check is made here.
        /// </summary>
        public void ChangeEnvironment(EnvironmentConfig environmentConfig)
        {
            ChangeDayPhase(environmentConfig.dayPhase);
            ChangeWeather(environmentConfig.weather);
            ChangeWeatherIntensity(environmentConfig.weatherIntensity);
        }

        /// <summary>
        /// Availability, not the managers, gates all change requests.
        /// </summary>
        private bool IsEnvironmentInitialized()
        {
            if (_environmentAvailability != null) return true;

            UnityEngine.Debug.LogWarning($"[{this}] Environment not initialized.");
            return false;
        }

        /// <summary>
        /// Shared membership check for the day-phase, weather, intensity and event paths; context
        /// only labels the warning.
        /// </summary>
        private bool IsAvailable<T>(T type, List<T> available, string context)
        {
            if (available.Contains(type)) return true;

            UnityEngine.Debug.LogWarning($"[{this}] {type} is not available for {context}");
            return false;
        }

        /// <summary>
        /// ResetEvents runs while both managers still exist, because removals go through them.
        /// Afterwards the events list holds only events whose removal failed, and that list is what
        /// the road manager receives. A second Shutdown finds no events and null managers.
        /// </summary>
        public override void Shutdown()
        {
            ResetEvents();

            _enviroManager?.ShutDown();
            _roadManager?.ShutDown(_currentConfig.events);

            _enviroManager = null;
            _roadManager = null;

            _currentConfig.events.Clear();
        }

        /// <summary>
        /// Public entry is never forced, so requesting the current phase is a no-op with a warning.
        /// </summary>
        public void ChangeDayPhase(DayPhaseType phase) => ChangeDayPhase(phase, false);

        private void ChangeDayPhase(DayPhaseType phase, bool forceChange)
        {
            if (!IsEnvironmentInitialized()) return;

            if (!IsAvailable(phase, _environmentAvailability.DayPhases, "DayPhase")) return;

            RunDayPhase(phase, forceChange);
        }

        private void RunDayPhase(DayPhaseType phase, bool forceChange = false)
        {
            // Skips only when the phase matches the recorded one; forced calls send it again even
            // when equal.
            if (phase == _currentConfig.dayPhase && !forceChange)
            {
                UnityEngine.Debug.LogWarning($"[{this}] {phase} is the current day phase");
                return;
            }

            (bool, string) result = _enviroManager.SwitchDayPhase(phase);

            // The manager returns a success flag and a message. State and the change event update
            // only on success, so a refused switch leaves the config untouched.
            if (result.Item1)
            {
                _currentConfig.dayPhase = phase;

                OnEnvironmentChanged?.Invoke(_currentConfig);
                UnityEngine.Debug.Log($"[{this}] {result.Item2}");
            }
            else
            {
                UnityEngine.Debug.LogWarning($"[{this}] {result.Item2}");
            }
        }

        // Weather
        public void ChangeWeather(WeatherType weather) => ChangeWeather(weather, false);

        private void ChangeWeather(WeatherType weather, bool forceChange)
        {
            if (!IsEnvironmentInitialized()) return;

            if (!IsAvailable(weather, _environmentAvailability.Weathers, "WeatherType")) return;

            // Switching weather always starts from the first intensity listed for it; that array
            // must hold at least one entry or the index throws.
            WeatherIntensityType intensity = EnvironmentData.IntensityWeatherAvailable[weather][0];
            
            TryRunWeather(weather, intensity, forceChange);
        }

        /// <summary>
        /// A refused intensity gets one retry with GetDefaultIntensity. Example: a weather lists
        /// {B, A}, and A comes earlier in the enum. ChangeWeather tries B first and the fallback
        /// tries A. If both are refused, nothing is recorded.
        /// </summary>
        private void TryRunWeather(WeatherType weather, WeatherIntensityType intensity, bool forceChange = false)
        {
            if (_currentConfig.weather == weather && !forceChange)
            {
                UnityEngine.Debug.LogWarning($"[{this}] {weather} is the current weather");
                return;
            }

            (bool, string) result = _enviroManager.ChangeWeather(weather, intensity);

            if (result.Item1)
            {
                RunWeather(weather, intensity);
                UnityEngine.Debug.Log($"[{this}] {result.Item2}");
                return;
            }

            WeatherIntensityType fallbackIntensity = GetDefaultIntensity(weather);
            (bool, string) fallbackResult = _enviroManager.ChangeWeather(weather, fallbackIntensity);

            if (fallbackResult.Item1)
            {
                RunWeather(weather, fallbackIntensity);
                UnityEngine.Debug.Log($"[{this}] {fallbackResult.Item2}");
                return;
            }

            // Only the first attempt's message is logged; the fallback's message is dropped.
            UnityEngine.Debug.LogWarning($"[{this}] {result.Item2}");
        }

        /// <summary>
        /// Weather and intensity are recorded together, so the config always pairs a weather with
        /// the intensity it was applied with.
        /// </summary>
        private void RunWeather(WeatherType type, WeatherIntensityType intensity)
        {
            _currentConfig.weather = type;
            _currentConfig.weatherIntensity = intensity;
            
            OnEnvironmentChanged?.Invoke(_currentConfig);
        }

        /// <summary>
        /// Steps through every enum value, not only those the current weather allows. Example: at
        /// index 0 with direction -1 the index clamps to 0, and the same intensity is requested
        /// again, which RunIntensity rejects as current. A step onto a value the weather lacks
        /// fails the availability check.
        /// </summary>
        public void ShiftIntensity(int direction)
        {
            WeatherIntensityType[] intensities = (WeatherIntensityType[])System.Enum.GetValues(typeof(WeatherIntensityType));
            int newIndex = Mathf.Clamp(System.Array.IndexOf(intensities, _currentConfig.weatherIntensity) + direction, 0, intensities.Length - 1);
    
            ChangeWeatherIntensity(intensities[newIndex]);
        }

        public void ChangeWeatherIntensity(WeatherIntensityType intensityType)
        {
            if (!IsEnvironmentInitialized()) return;

            // Checked against the recorded weather rather than a pending one, which is why weather
            // has to be applied first.
            WeatherIntensityType[] intensityTypes = EnvironmentData.IntensityWeatherAvailable[_currentConfig.weather];
            if (!IsAvailable(intensityType, intensityTypes.ToList(), "WeatherIntensityType")) return;

            RunIntensity(intensityType);
        }

        /// <summary>
        /// Returns the first intensity, in the order Enum.GetValues gives (sorted by numeric
        /// value), that this weather allows. Low is returned only when the weather lists none of
        /// them.
        /// </summary>
        WeatherIntensityType GetDefaultIntensity(WeatherType weatherType)
        {
            WeatherIntensityType[] intensities = EnvironmentData.IntensityWeatherAvailable[weatherType];

            foreach (WeatherIntensityType intensity in System.Enum.GetValues(typeof(WeatherIntensityType)))
            {
                if (intensities.Contains(intensity))
                    return intensity;
            }

            return WeatherIntensityType.Low;
        }

        /// <summary>
        /// Re-applies the recorded weather with the new intensity, forced past the same-weather
        /// check. If the intensity is refused, TryRunWeather's fallback can leave the weather at
        /// its default intensity rather than the one held before.
        /// </summary>
        private void RunIntensity(WeatherIntensityType intensity, bool forceChange = false)
        {
            if (intensity == _currentConfig.weatherIntensity && !forceChange)
            {
                UnityEngine.Debug.LogWarning($"[{this}] {intensity} is the current day intensity");
                return;
            }

            TryRunWeather(_currentConfig.weather, intensity, true);
        }

        /// <summary>
        /// Toggles the event: adds it when absent, removes it when active. The compatibility check
        /// runs before that choice, so removals go through it too. Only Fog and SlipperyRoad have a
        /// case; any other available type passes the checks and then does nothing.
        /// </summary>
        public void RunEnvironmentEvent(EnvironmentEventType eventType)
        {
            if (!IsEnvironmentInitialized()) return;

            if (!IsAvailable(eventType, _environmentAvailability.EnvironmentEvents, "EnvironmentEventType")) return;

            if (!IsCompatibleWithActiveEvents(eventType))
            {
                UnityEngine.Debug.LogWarning($"[{this}] Not due compatibility with current events");
                return;
            }

            bool isRunning = CheckIfEventRunning(eventType);

            switch (eventType)
            {
                case EnvironmentEventType.Fog:
                    if (!isRunning) TryRunWeatherEvent(eventType);
                    else TryRemoveWeatherEvent(eventType);
                    break;

                case EnvironmentEventType.SlipperyRoad:
                    if (!isRunning) TryRunRoadEvent(eventType);
                    else TryRemoveRoadEvent(eventType);
                    break;
            }
        }

        /// <summary>
        /// Tests both directions, because the incompatibility table may list a pair under only one
        /// of its events. With no active events the result is true.
        /// </summary>
        private bool IsCompatibleWithActiveEvents(EnvironmentEventType newEvent)
        {
            foreach (EnvironmentEventType activeEvent in _currentConfig.events)
            {
                if (_enviroDDBB.incompatibleEvents.TryGetValue(activeEvent, out List<EnvironmentEventType> forbidden) && forbidden.Contains(newEvent))
                    return false;

                if (_enviroDDBB.incompatibleEvents.TryGetValue(newEvent, out List<EnvironmentEventType> inverse) && inverse.Contains(activeEvent))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Iterates a copy because each successful removal deletes from the events list during the
        /// loop. Fog goes to the weather manager and every other type to the road manager.
        /// </summary>
        private void ResetEvents()
        {
            foreach (EnvironmentEventType eventType in _currentConfig.events.ToList())
            {
                if (eventType == EnvironmentEventType.Fog) TryRemoveWeatherEvent(eventType);
                else TryRemoveRoadEvent(eventType);
            }
        }

        private bool CheckIfEventRunning(EnvironmentEventType eventType)
        {
            return _currentConfig.events.Contains(eventType);
        }

        /// <summary>
        /// Adds only if absent, so the events list never holds the same event twice.
        /// </summary>
        private void TryRunWeatherEvent(EnvironmentEventType eventType)
        {
            (bool, string) result = _enviroManager.RunWeatherEvent(eventType);

            if (result.Item1)
            {
                if (!_currentConfig.events.Contains(eventType))
                    _currentConfig.events.Add(eventType);
                
                OnEnvironmentChanged?.Invoke(_currentConfig);

                UnityEngine.Debug.Log($"[{this}] {result.Item2}");
            }
            else
            {
                UnityEngine.Debug.LogWarning($"[{this}] {result.Item2}");
            }
        }
        
        /// <summary>
        /// A refused removal leaves the event recorded as active, so the next toggle tries removal
        /// again.
        /// </summary>
        private void TryRemoveWeatherEvent(EnvironmentEventType eventType)
        {
            (bool, string) result = _enviroManager.RemoveWeatherEvent(eventType);

            if (result.Item1)
            {
                if (_currentConfig.events.Contains(eventType))
                    _currentConfig.events.Remove(eventType);
                
                OnEnvironmentChanged?.Invoke(_currentConfig);

                UnityEngine.Debug.Log($"[{this}] {result.Item2}");
            }
            else
            {
                UnityEngine.Debug.LogWarning($"[{this}] {result.Item2}");
            }
        }
        
        /// <summary>
        /// Same flow as the weather event, routed to the road manager.
        /// </summary>
        private void TryRunRoadEvent(EnvironmentEventType eventType)
        {
            (bool, string) result = _roadManager.RunRoadEvent(eventType);

            if (result.Item1)
            {
                if (!_currentConfig.events.Contains(eventType))
                    _currentConfig.events.Add(eventType);
                
                OnEnvironmentChanged?.Invoke(_currentConfig);

                UnityEngine.Debug.Log($"[{this}] {result.Item2}");
            }
            else
            {
                UnityEngine.Debug.LogWarning($"[{this}] {result.Item2}");
            }
        }

        /// <summary>
        /// A refused removal keeps the event listed, and Shutdown later passes that list to the
        /// road manager.
        /// </summary>
        private void TryRemoveRoadEvent(EnvironmentEventType eventType)
        {
            (bool, string) result = _roadManager.RemoveRoadEvent(eventType);

            if (result.Item1)
            {
                if (_currentConfig.events.Contains(eventType))
                    _currentConfig.events.Remove(eventType);
            
                OnEnvironmentChanged?.Invoke(_currentConfig);

                UnityEngine.Debug.Log($"[{this}] {result.Item2}");
            }
            else
            {
                UnityEngine.Debug.LogWarning($"[{this}] {result.Item2}");
            }
        }
    }
}
