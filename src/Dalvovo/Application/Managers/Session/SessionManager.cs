/*
 * Stores the instructor's session and reports it to the telematics service. Initialize must run
 * before anything that reads the session: it records the mode, keeps the session, and builds
 * SimulatorInfo and NetSimulatorInfo from it. The exercise path and the three Send methods all
 * read the student, mission and exercise ids from that stored session. SendSessionEnd reuses the
 * session id and begin time that SendSessionBegin kept, so the begin call has to come first.
 */
using Dalvovo.Application.Core;
using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.Services.Hook.utils;
using Dalvovo.Application.Services.Telematics;
using UnityEngine;
using UnityEngine.SceneManagement;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.Managers.Session
{
    /// <summary>
    /// Default is the mode SessionManager reports until Initialize sets another one.
    /// </summary>
    public enum SimulatorMode { Host, Client, Default }

    public interface ISessionManager
    {
        SimulatorInfo SimulatorInfo { get; }
        NetSimulatorInfo NetSimulatorInfo { get; }
        public SimulatorMode SimulatorMode { get;}
        string SimExercisePath { get; }

        public void Initialize(SimulatorMode mode, Dalvovo.Application.PI.Instructor.Services.SessionInfo session);
        public void SendExerciseConfig();
        public void SendSessionBegin(string beginTime);
        public void SendSessionEnd(string endTime);
    }

    /// <summary>
    /// The session the instructor gave this simulator: its mode, what it runs (on this station's
    /// screens and cameras, from its ApplicationInfo) and the scenery to load, added to the scenes
    /// already open. The Send methods report the session to the telematics back office.
    /// </summary>
    public class SessionManager : ISessionManager, ISceneryContext
    {
        private readonly ITelematicService _telematicService;
        private readonly IApplicationManager _applicationManager;
        private SessionInfo _session;
        /// <summary>
        /// Holds the id that SessionBegin returned; it stays null if SendSessionEnd runs without a
        /// begin.
        /// </summary>
        private string _sessionId;
        private string _beginTime;

        public SimulatorInfo SimulatorInfo { get; private set; }
        public NetSimulatorInfo NetSimulatorInfo { get; private set; }
        public SimulatorMode SimulatorMode { get; private set; } = SimulatorMode.Default;
        /// <summary>
        /// Asked of the telematics service on every read rather than cached.
        /// </summary>
        public string SimExercisePath => _telematicService.ExercisePath(_session.studentId, _session.missionId, _session.exerciseId);

        /// <summary>
        /// False before Initialize, while SimulatorInfo is still null, and whenever its Scenery is
        /// null or empty.
        /// </summary>
        public bool LoadScenery => !string.IsNullOrEmpty(SimulatorInfo?.Scenery);
        public string SceneryName => SimulatorInfo?.Scenery;
        public LoadSceneMode LoadMode => LoadSceneMode.Additive;

        public SessionManager(ITelematicService telematicService, IApplicationManager applicationManager)
        {
            _telematicService = telematicService;
            _applicationManager = applicationManager;
        }

        public void Initialize(SimulatorMode mode, SessionInfo session)
        {
            SimulatorMode = mode;
            _session = session;
            // The object initializer runs after the SimulatorInfo(session) constructor, so these
            // station values replace whatever the constructor set for them.
            SimulatorInfo = new SimulatorInfo(session)
            {
                HardwardSettings = _applicationManager.Info.HardwardSettings,
                CameraSettings = _applicationManager.Info.CameraSettings,
                CameraParameters = _applicationManager.Info.CameraParameters
            };
            NetSimulatorInfo = new NetSimulatorInfo(session);
            Debug.Log($"[{this}] {mode} of the session of {session.scenery} (mission {session.missionId})");
        }

        /// <summary>
        /// The spawn point is sent as its ToString text; the other fields are sent as stored.
        /// </summary>
        public void SendExerciseConfig()
        {
            _telematicService.ExerciseInfo(_session.studentId, _session.missionId, new ExerciseConfig
            {
                SessionTime = _session.duration,
                Scenario = _session.scenery,
                SpawnPoint = _session.spawnPoint.ToString(),
                Daytime = _session.dayTime,
                WeatherType = _session.weatherType,
                WeatherIntensity = _session.weatherIntensity,
                TrafficIntensity = _session.trafficIntensity,
                VehicleType = _session.vehicle,
            });
        }

        /// <summary>
        /// A second call replaces both the begin time and the session id, so SendSessionEnd reports
        /// only the latest ones.
        /// </summary>
        public void SendSessionBegin(string beginTime)
        {
            _beginTime = beginTime;
            _sessionId = _telematicService.SessionBegin(_session.studentId, _session.missionId, _session.exerciseId);
        }

        public void SendSessionEnd(string endTime)
        {
            _telematicService.SessionEnd(_session.studentId, _session.missionId, _sessionId, _beginTime, endTime);
        }
    }
}
