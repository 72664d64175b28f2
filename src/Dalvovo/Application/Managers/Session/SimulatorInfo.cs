using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.PS.Services;

namespace Dalvovo.Application.Managers.Session
{
    /// <summary>
    /// What this simulator runs in the session the instructor gave it. ConnectionTime is the UTC
    /// start of the session in ISO 8601 round-trip text, empty until the host has started it.
    /// </summary>
    public class SimulatorInfo
    {
        public string Scenery { get; }
        public string Vehicle { get; }
        public int SpawnPoint { get; }
        public string DurationType { get; }
        public string Duration { get; }
        public string ConnectionTime { get; }

        /// <summary>
        /// The session's day phase, weather and weather intensity; a value the session leaves
        /// empty or does not name keeps the first of its kind (Sunrise, Sunny, Low).
        /// </summary>
        public EnvironmentSettings EnvironmentSettings { get; }

        /// <summary>
        /// The station's screens, camera configuration and adjustable camera parameters, from its
        /// ApplicationInfo. Unset, the cameras take one screen, their default configuration and no
        /// adjustable parameter.
        /// </summary>
        public HardwardSettings HardwardSettings { get; set; }
        public XmlCameraSettings CameraSettings { get; set; }
        public CameraParametersEnum[] CameraParameters { get; set; }

        /// <summary>
        /// This station's connection in the session and the stations' connections: the spawn point
        /// each one takes and whether its objects follow that point. Unset, the station is
        /// connection 0 and no connection is listed.
        /// </summary>
        public int NetworkConnectionId { get; set; }
        public NetworkConnection[] NetworkConnections { get; set; } = new NetworkConnection[0];

        public SimulatorInfo(SessionInfo session)
        {
            Scenery = session.scenery;
            Vehicle = session.vehicle;
            SpawnPoint = session.spawnPoint;
            DurationType = session.durationType;
            Duration = session.duration;
            ConnectionTime = session.connectionTime;
            EnvironmentSettings = new EnvironmentSettings
            {
                DayPhase = System.Enum.TryParse(session.dayTime, out DayPhaseType dayPhase) ? dayPhase : default,
                Weather = System.Enum.TryParse(session.weatherType, out WeatherType weather) ? weather : default,
                IntensityWeather = System.Enum.TryParse(session.weatherIntensity, out WeatherIntensityType intensity) ? intensity : default
            };
        }
    }
}
