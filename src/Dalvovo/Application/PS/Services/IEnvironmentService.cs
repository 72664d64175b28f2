/*
 * Declares the environment control contract. Only ChangeEnvironment and the change event must be
 * implemented; the other members have empty default bodies that do nothing unless an implementing
 * class supplies its own.
 */
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
    public interface IEnvironmentService : ISimulationService, ITrainingManagerEditorService
    {
        void ChangeEnvironment(EnvironmentConfig environmentConfig);
        event EnvironmentChanged OnEnvironmentChanged;
        void ChangeDayPhase(DayPhaseType phase) { }
        void ChangeWeather(WeatherType type) { }
        void ChangeWeatherIntensity(WeatherIntensityType intensityWeather) { }
        void ShiftIntensity(int direction) { }
        void RunEnvironmentEvent(EnvironmentEventType eventType) { }
    }
}
