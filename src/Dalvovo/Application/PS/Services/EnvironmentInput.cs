/*
 * Turns environment input actions into environment service calls. It implements VContainer's
 * IInitializable and IDisposable, so as a registered entry point it gets Initialize and Dispose
 * calls. Binding waits for the input service: Initialize binds at once when the service is ready
 * and otherwise waits on OnServiceReady. Each handler ignores the input data and calls the service
 * with a fixed day phase, weather kind, intensity step or event type. Handlers live in fields so
 * that Dispose can unsubscribe the same instances.
 */
using Dalvovo.Application.Services;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Services
{
    public class EnvironmentInput : IInitializable, System.IDisposable
    {
        private readonly IInputService _inputService;
        private readonly IEnvironmentService _environmentService;

        /// <summary>
        /// Null until OnInputServiceReady builds them; Dispose passes these exact instances back
        /// when it unsubscribes.
        /// </summary>
        private System.Action<InputEventData> _dayPhaseSunrise;
        private System.Action<InputEventData> _dayPhaseDay;
        private System.Action<InputEventData> _dayPhaseSunset;
        private System.Action<InputEventData> _dayPhaseNight;

        private System.Action<InputEventData> _weatherTypeSunny;
        private System.Action<InputEventData> _weatherTypeCloudy;
        private System.Action<InputEventData> _weatherTypeRain;
        private System.Action<InputEventData> _weatherTypeHail;
        private System.Action<InputEventData> _weatherTypeSnow;

        private System.Action<InputEventData> _weatherIntensityUp;
        private System.Action<InputEventData> _weatherIntensityDown;

        private System.Action<InputEventData> _weatherEventFog;
        private System.Action<InputEventData> _weatherEventSlipperyRoad;
        private System.Action<InputEventData> _weatherEventAquaplaning;
        public EnvironmentInput(IInputService inputService, IEnvironmentService environmentService)
        {
            _inputService = inputService;
            _environmentService = environmentService;
        }
        public void Initialize()
        {
            // A service that is already ready is bound immediately instead of waiting for the
            // ready event.
            if (_inputService.IsServiceReady)
            {
                OnInputServiceReady(_inputService);
                return;
            }

            // Deferred path: binding happens when the service raises OnServiceReady.
            _inputService.OnServiceReady += OnInputServiceReady;
        }

        private void OnInputServiceReady(Application.Services.IService inputService)
        {
            // Unhooking first means binding happens only once. In the immediate path no handler
            // was added, and removing a handler that is not there does nothing.
            _inputService.OnServiceReady -= OnInputServiceReady;

            // The InputEventData argument is ignored; each lambda fixes its own argument.
            _dayPhaseSunrise = data => ApplyDayPhase(DayPhaseType.Sunrise);
            _dayPhaseDay = data => ApplyDayPhase(DayPhaseType.Day);
            _dayPhaseSunset = data => ApplyDayPhase(DayPhaseType.Sunset);
            _dayPhaseNight = data => ApplyDayPhase(DayPhaseType.Night);

            _weatherTypeSunny = data => ApplyBaseWeather(WeatherType.Sunny);
            _weatherTypeCloudy = data => ApplyBaseWeather(WeatherType.Cloudy);
            _weatherTypeRain = data => ApplyBaseWeather(WeatherType.Rain);
            _weatherTypeHail = data => ApplyBaseWeather(WeatherType.Hail);
            _weatherTypeSnow = data => ApplyBaseWeather(WeatherType.Snow);

            _weatherIntensityUp = data => ApplyIntensity(1);
            _weatherIntensityDown = data => ApplyIntensity(-1);

            _weatherEventFog = data => ApplyWeatherEvent(EnvironmentEventType.Fog);
            _weatherEventSlipperyRoad = data => ApplyWeatherEvent(EnvironmentEventType.SlipperyRoad);
            _weatherEventAquaplaning = data => ApplyWeatherEvent(EnvironmentEventType.Aquaplaning);

            // Each subscription pairs a handler field with a Rewired action id, and Dispose must
            // use the same pairs.
            _inputService.SubscribeButtonPressed(_dayPhaseSunrise, RewiredActions.Environment.DayPhaseSunrise);
            _inputService.SubscribeButtonPressed(_dayPhaseDay, RewiredActions.Environment.DayPhaseDay);
            _inputService.SubscribeButtonPressed(_dayPhaseSunset, RewiredActions.Environment.DayPhaseSunset);
            _inputService.SubscribeButtonPressed(_dayPhaseNight, RewiredActions.Environment.DayPhaseNight);

            _inputService.SubscribeButtonPressed(_weatherTypeSunny, RewiredActions.Environment.Sunny);
            _inputService.SubscribeButtonPressed(_weatherTypeCloudy, RewiredActions.Environment.Cloudy);
            _inputService.SubscribeButtonPressed(_weatherTypeRain, RewiredActions.Environment.Rainy);
            _inputService.SubscribeButtonPressed(_weatherTypeHail, RewiredActions.Environment.Hail);
            _inputService.SubscribeButtonPressed(_weatherTypeSnow, RewiredActions.Environment.Snow);


            _inputService.SubscribeButtonPressed(_weatherIntensityUp, RewiredActions.Environment.WeatherIntensityUp);
            _inputService.SubscribeButtonPressed(_weatherIntensityDown, RewiredActions.Environment.WeatherIntensityDown);

            _inputService.SubscribeButtonPressed(_weatherEventFog, RewiredActions.Environment.Fog);
            _inputService.SubscribeButtonPressed(_weatherEventSlipperyRoad, RewiredActions.Environment.SlipperyRoad);
            _inputService.SubscribeButtonPressed(_weatherEventAquaplaning, RewiredActions.Environment.Aquaplanning);
        }

        /// <summary>
        /// Uses the same button numbers as the subscriptions; if Dispose runs before readiness, the
        /// delegates passed are still null and the wait for the ready event ends.
        /// </summary>
        public void Dispose()
        {
            // _inputService is readonly and set only in the constructor, so it is null only if the
            // constructor was given null.
            if (_inputService != null)
            {
                _inputService.OnServiceReady -= OnInputServiceReady;
                _inputService.UnsubscribeButtonPressed(_dayPhaseSunrise, RewiredActions.Environment.DayPhaseSunrise);
                _inputService.UnsubscribeButtonPressed(_dayPhaseDay, RewiredActions.Environment.DayPhaseDay);
                _inputService.UnsubscribeButtonPressed(_dayPhaseSunset, RewiredActions.Environment.DayPhaseSunset);
                _inputService.UnsubscribeButtonPressed(_dayPhaseNight, RewiredActions.Environment.DayPhaseNight);

                _inputService.UnsubscribeButtonPressed(_weatherTypeSunny, RewiredActions.Environment.Sunny);
                _inputService.UnsubscribeButtonPressed(_weatherTypeCloudy, RewiredActions.Environment.Cloudy);
                _inputService.UnsubscribeButtonPressed(_weatherTypeRain, RewiredActions.Environment.Rainy);
                _inputService.UnsubscribeButtonPressed(_weatherTypeHail, RewiredActions.Environment.Hail);
                _inputService.UnsubscribeButtonPressed(_weatherTypeSnow, RewiredActions.Environment.Snow);


                _inputService.UnsubscribeButtonPressed(_weatherIntensityUp, RewiredActions.Environment.WeatherIntensityUp);
                _inputService.UnsubscribeButtonPressed(_weatherIntensityDown, RewiredActions.Environment.WeatherIntensityDown);

                _inputService.UnsubscribeButtonPressed(_weatherEventFog, RewiredActions.Environment.Fog);
                _inputService.UnsubscribeButtonPressed(_weatherEventSlipperyRoad, RewiredActions.Environment.SlipperyRoad);
                _inputService.UnsubscribeButtonPressed(_weatherEventAquaplaning, RewiredActions.Environment.Aquaplanning);
            }
        }


        private void ApplyDayPhase(DayPhaseType phase)
        {
            // Any result the service returns is not read here.
            _environmentService.ChangeDayPhase(phase);
        }

        private void ApplyBaseWeather(WeatherType type)
        {
            // Only the weather kind is passed; intensity changes go separately through
            // ShiftIntensity.
            _environmentService.ChangeWeather(type);
        }

        /// <summary>
        /// The direction is a step, +1 or -1, not an absolute intensity.
        /// </summary>
        private void ApplyIntensity(int direction)
        {
            _environmentService.ShiftIntensity(direction);
        }

        private void ApplyWeatherEvent(EnvironmentEventType eventType)
        {
            // Fog, slippery road and aquaplaning all go through this one call.
            _environmentService.RunEnvironmentEvent(eventType);
        }
    }
}
