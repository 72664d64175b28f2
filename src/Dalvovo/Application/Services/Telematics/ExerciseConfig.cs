/*
 * Exercise session settings, all kept as strings, which the telematic service forwards unchanged
 * to exercise-info and session-begin calls.
 */
namespace Dalvovo.Application.Services.Telematics
{
    public class ExerciseConfig
    {
        public string SessionTime { get; set; }
        public string Scenario { get; set; }
        public string SpawnPoint { get; set; }
        public string Daytime { get; set; }
        public string WeatherType { get; set; }
        public string WeatherIntensity { get; set; }
        public string TrafficIntensity { get; set; }
        public string VehicleType { get; set; }
    }

}
