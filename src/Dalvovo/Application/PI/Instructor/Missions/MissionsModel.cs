/*
 * Connects the instructor's network events, the telematic data service and the UI signals for
 * managing missions. The static mission list is shared by every instance and is dispatched to the
 * view on Initialize. Creating a mission sends a start-session request to the host simulator. When
 * that host reports a start time, each non-host student is sent a join request. Students added
 * after the start join at once. Removing a mission stops the clients first, polls until they leave
 * ReadySimulators, then stops the host. Initialize subscribes to three network events and Shutdown
 * detaches them, so the two must be paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using UnityEngine;
using VContainer;

using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Application.Services.Telematics;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    public class MissionsModel : ScreenModel, IMissionsModel, IHook
    {
        public string HookName => GetType().Name;
        public event HookReady OnReady;
        public event HookFailed OnFailed;

        private const ScreenEnum _START_SCREEN = ScreenEnum.MissionControl;

        /// <summary>
        /// Static, so every MissionsModel instance shares it and it outlives any single instance.
        /// Initialize dispatches it so the view can rebuild its list.
        /// </summary>
        private static readonly List<Mission> _missions = new();
        private readonly IInstructorNetworkService _networkService;
        private readonly ITelematicService _telematicService;

        /// <summary>
        /// The mission that AddStudentToCurrentMission and GoAddStudent act on. It is set by
        /// GoMissionSettings and AddNewMission, and cleared when that mission is removed.
        /// </summary>
        private Mission _currentMission;

        public MissionsModel(IInstructorNetworkService networkService, ITelematicService telematicService, IObjectResolver resolver, IFlowManager flowManager, ScreenViewDatabase screenViewDatabase) : base(resolver, flowManager, screenViewDatabase)
        {
            _networkService = networkService;
            _telematicService = telematicService;
        }

        /// <summary>
        /// The screen is loaded and the handlers attached before LoadMissionsSignal is sent and
        /// before OnReady is raised.
        /// </summary>
        public override void Initialize()
        {
            LoadScreen(_START_SCREEN);
            _networkService.InstructorNetworkSync.OnUpdateDevices += UpdateList;
            _networkService.InstructorNetworkSync.OnSimulationInit += StartSimulation;
            _networkService.InstructorNetworkSync.OnUpdateSimulationTime += UpdateSimulationTime;

            SignalHub.GetSignal<LoadMissionsSignal>().Dispatch(_missions);
            OnReady?.Invoke(this);
        }

        public void Shutdown()
        {
            _networkService.InstructorNetworkSync.OnUpdateDevices -= UpdateList;
            _networkService.InstructorNetworkSync.OnSimulationInit -= StartSimulation;
            _networkService.InstructorNetworkSync.OnUpdateSimulationTime -= UpdateSimulationTime;
        }

        public void GoPreviousScope() => _flowManager.UpdateToPreviousScope();

        public void GoMissionSettings(Mission missionInfo)
        {
            _currentMission = missionInfo;
            SignalHub.GetSignal<UpdateMissionSignal>().Dispatch(_currentMission);
        }

        public void GoNewMission() => SignalHub.GetSignal<ShowNewMissionSignal>().Dispatch();

        public void GoAddStudent(bool fromMainScreen)
        {
            // Without a selected mission the add-student dialog is not shown at all.
            if (_currentMission == null)
                return;

            SignalHub.GetSignal<ShowNewStudentSignal>().Dispatch(fromMainScreen);
        }

        /// <summary>
        /// The port comes from the network sync and the id from the telematic service. The
        /// constructor already copies the students, so AddStudent in the loop finds each instance
        /// present and skips it. For each host, the IP is stored before StartSession because
        /// GetSessionInfo reads SessionIp. If GetStudentIp or GetStudentId throws, the mission is
        /// neither signalled nor added to the list. A mission with no host sends no start request.
        /// </summary>
        public void AddNewMission(string missionName, MissionStudent[] students, MissionMode missionMode, SessionInfo sessionInfo)
        {
            var port = _networkService.InstructorNetworkSync.GetNextAvailablePort();
            var newMission = new Mission(_telematicService.GetMissionID(), missionName, students, missionMode, sessionInfo, port);

            foreach (var student in students)
            {
                newMission.AddStudent(student);

                if (student.IsHost)
                {
                    newMission.AddSessionIp(GetStudentIp(student.Simulator));
                    StartSession(student.Simulator, newMission, GetSessionInfo(newMission, student));
                }
            }
            // The signal is dispatched before the mission is added to _missions and made current.
            // A listener that reads those during the dispatch does not see it yet.
            SignalHub.GetSignal<AddNewMissionSignal>().Dispatch(newMission);
            _currentMission = newMission;
            _missions.Add(newMission);
        }

        /// <summary>
        /// Returns the IP of the first available simulator with that serial number. It throws if
        /// the simulator is not currently in AvailableSimulators.
        /// </summary>
        private string GetStudentIp(string serialNumber)
        {
            foreach (var data in _networkService.InstructorNetworkSync.AvailableSimulators)
            {
                if (data.SerialNumber == serialNumber)
                {
                    return data.Ip;
                }
            }
            throw new Exception("No simulator IP found for serial number " + serialNumber);
        }

        public void RemoveMission(Mission missionInfo)
        {
            // The removal runs without being awaited. The continuation only logs if the task
            // faults, and RemoveMissionAsync already catches and logs its own exceptions.
            RemoveMissionAsync(missionInfo).ContinueWith(task =>
            {
                if (task.Exception != null)
                {
                    Debug.LogException(task.Exception.Flatten());
                }
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Order matters: clients get stop requests first, the method waits until none of them is
        /// ready, and only then is the host stopped. The mission is then dropped from the list,
        /// cleared as current if it was, and signalled. The ToList calls take snapshots, so a
        /// change to Students during the wait does not disturb the loops.
        /// </summary>
        private async Task RemoveMissionAsync(Mission missionInfo)
        {
            try
            {
                var students = missionInfo.Students.Where(s => !s.IsHost).ToList();
                foreach (var student in students)
                {
                    StopSession(student.Simulator);
                }

                await WaitForClientsToStop(students);

                foreach (var student in missionInfo.Students.Where(s => s.IsHost).ToList())
                {
                    StopSession(student.Simulator);
                }

                _missions.Remove(missionInfo);
                if (_currentMission == missionInfo)
                    _currentMission = null;
                SignalHub.GetSignal<RemoveMissionSignal>().Dispatch(missionInfo);
            }
            catch (Exception ex)
            {
                Debug.LogError($"[RemoveMission] Exception: {ex}");
            }
        }

        // Este método espera de forma asíncrona hasta que ninguno de los clientes esté en ReadySimulators.
        private async Task WaitForClientsToStop(List<MissionStudent> clients)
        {
            // Each round waits 500 ms, then adds 1000 ms if any client is still in
            // ReadySimulators, so a round takes 1.5 s while clients remain. There is no time
            // limit; it returns only after a round finds none of the clients ready. With an empty
            // list it returns after one 500 ms wait.
            bool allDisconnected = false;
            while (!allDisconnected)
            {
                await Task.Delay(500); // espera medio segundo sin bloquear
                allDisconnected = true;
                foreach (var client in clients)
                {
                    if (_networkService.InstructorNetworkSync.ReadySimulators.Contains(client.Simulator))
                    {
                        allDisconnected = false;
                        await Task.Delay(1000); // espera más entre reintentos
                        break;
                    }
                }
            }

        }

        public void AddStudentToCurrentMission(MissionStudent missionStudent)
        {
            // AddStudentSignal is sent first, even when the student ends up not being added.
            SignalHub.GetSignal<AddStudentSignal>().Dispatch();

            if (_currentMission == null)
                return;

            // A duplicate is rejected by simulator serial, not by reference.
            if (_currentMission.ContainsStudent(missionStudent.Simulator))
                return;

            _currentMission.AddStudent(missionStudent);
            SignalHub.GetSignal<UpdateMissionSignal>().Dispatch(_currentMission);

            // If the simulation has not started, the student only joins the roster. InitSimulation
            // then returns them with the other non-host students once the host reports its start.
            if (_currentMission.UtcStartTime != null)
            {
                Debug.Log($"Uniendo a sesión: {missionStudent.Simulator} ");
                JoinSession(missionStudent.Simulator, _currentMission, GetSessionInfo(_currentMission, missionStudent));
                return;
            }

            Debug.Log("La sesión no está preparada para unir a un nuevo estudiante");
        }

        /// <summary>
        /// Every mission containing that simulator sends its own SelectStudentSignal.
        /// </summary>
        public void SelectStudent(string missionStudentSimulator)
        {
            foreach (var mission in _missions)
            {
                if (mission.ContainsStudent(missionStudentSimulator))
                {
                    SignalHub.GetSignal<SelectStudentSignal>().Dispatch(mission.GetStudent(missionStudentSimulator));
                }
            }
        }

        public void PauseStudent(string missionStudentSimulator)
        {

        }

        /// <summary>
        /// Stopping the host removes the whole mission. Stopping any other student removes that
        /// student, signals it and stops its session, and removes the mission if its list is then
        /// empty. The break means only the first matching mission is handled.
        /// </summary>
        public void StopStudent(string missionStudentSimulator)
        {
            foreach (var mission in _missions)
            {
                if (mission.ContainsStudent(missionStudentSimulator))
                {
                    if (mission.IsHost(missionStudentSimulator))
                    {
                        RemoveMission(mission);
                    }
                    else
                    {
                        mission.RemoveStudent(missionStudentSimulator);
                        SignalHub.GetSignal<RemoveStudentSignal>().Dispatch(missionStudentSimulator);

                        if (mission.Students.Count <= 0)
                        {
                            RemoveMission(mission);
                        }
                        StopSession(missionStudentSimulator);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Handles the host's start report. Only the host of the first mission containing that
        /// simulator can trigger the start; a non-host report ends the search. RoundtripKind keeps
        /// the UTC or offset marker of the round-trip string, and an unparsable time only logs an
        /// error.
        /// </summary>
        private void StartSimulation(string simulatorId, string utcTime)
        {
            foreach (var mission in _missions)
            {
                if (mission.ContainsStudent(simulatorId))
                {
                    if (!mission.IsHost(simulatorId))
                    {
                        break;
                    }

                    if (DateTime.TryParse(utcTime, null, System.Globalization.DateTimeStyles.RoundtripKind, out var result))
                    {
                        Debug.Log($"[{this}] Start simulation response in {DateTime.UtcNow}");

                        // InitSimulation returns an empty list when the mission has already
                        // started, so a repeated report sends no further join requests.
                        var students = mission.InitSimulation(result);
                        JoinClients(mission, students);
                    }
                    else
                    {
                        Debug.LogError($"[{this}] Utc time is invalid.");
                    }
                }
            }
        }

        /// <summary>
        /// The message argument is ignored; the full AvailableSimulators list is always sent.
        /// </summary>
        private void UpdateList(string message) =>
            SignalHub.GetSignal<UpdateAvailableSimulatorsSignal>().Dispatch(_networkService.InstructorNetworkSync.AvailableSimulators);

        private void UpdateSimulationTime(string serialNumber, string elapsedTime)
        {
            SignalHub.GetSignal<UpdateSessionTimeSignal>().Dispatch(serialNumber, elapsedTime);
        }

        /// <summary>
        /// The string passed is only a label; UpdateList does not read it.
        /// </summary>
        public void UpdateAvailableSimulators() => UpdateList("UpdateAvailableSimulators");

        private void StartSession(string simulatorId, Mission mission, SessionInfo sessionInfo)
        {
            Debug.Log($"[{this}] Start session request to {simulatorId}");
            _networkService.InstructorNetworkSync.StartSession(simulatorId, mission, sessionInfo);
        }

        private void JoinClients(Mission mission, List<MissionStudent> students)
        {
            foreach (var student in students)
            {
                JoinSession(student.Simulator, mission, GetSessionInfo(mission, student));
            }
        }

        private void JoinSession(string simulatorId, Mission missionInfo, SessionInfo sessionInfo)
        {
            Debug.Log($"[{this}] Join session request to {simulatorId}");
            _networkService.InstructorNetworkSync.JoinSession(simulatorId, missionInfo, sessionInfo);
        }

        private void StopSession(string simulatorId)
        {
            Debug.Log($"[{this}] Stop session request to {simulatorId}");
            _networkService.InstructorNetworkSync.StopSession(simulatorId);
        }

        /// <summary>
        /// Builds the per-student payload by merging the mission's shared settings with the
        /// student's spawn point and vehicle. connectionTime is an empty string before the start
        /// and the "o" round-trip format after it. The studentId lookup throws if no student has
        /// that full name.
        /// </summary>
        private SessionInfo GetSessionInfo(Mission mission, MissionStudent student) =>
            new SessionInfo
            {
                studentId = GetStudentId(student.Name),
                missionId = mission.Id.ToString(),
                scenery = mission.Scenery,
                durationType = mission.DurationType,
                duration = mission.Duration,
                connectionTime = mission.UtcStartTime == null
                    ? ""
                    : mission.UtcStartTime?.ToString("o"),
                spawnPoint = student.SpawnPoint,
                weatherType = mission.WeatherType,
                exerciseElements = mission.SimExerciseElements,
                weatherIntensity = mission.WeatherIntensity,
                dayTime = mission.DayTime,
                vehicle = student.Vehicle,
                Ip = mission.SessionIp,
                Port = mission.SessionPort
            };

        /// <summary>
        /// Fetches the students with an empty search term and returns the MEMBER_ID of the first
        /// whose "NAME LAST_NAME" equals the name. It throws if there is no match.
        /// </summary>
        private string GetStudentId(string studentName)
        {
            var students = _telematicService.GetStudents("");
            foreach (var student in students)
            {
                if (studentName == student.NAME + " " + student.LAST_NAME)
                {
                    return student.MEMBER_ID;
                }
            }

            throw new Exception($"[{this}] No student found with name {studentName}]");
        }

        /// <summary>
        /// A student already in any mission, matched by full name, is left out of the list sent to
        /// the view.
        /// </summary>
        public void UpdateStudents(string searchTerm = "")
        {
            var students = _telematicService.GetStudents(searchTerm);
            var filteredStudents = new List<Student>();

            // Filtrar los estudiantes, para que no estén en misiones activas
            foreach (var student in students)
            {
                // Comprobar si el estudiante existe en alguna de las misiones activas
                var exists = _missions.Any(mission => mission.ContainsStudent(student));

                // Si no existe en ninguna misión, agregarlo a la lista
                if (!exists)
                {
                    filteredStudents.Add(student);
                }
            }


            SignalHub.GetSignal<UpdateStudentsSignal>().Dispatch(filteredStudents);
        }

        public void UpdateExercises(string searchTerm = "")
        {
            var exercises = _telematicService.GetExercises(searchTerm);
            SignalHub.GetSignal<UpdateExercisesSignal>().Dispatch(exercises);
        }

        public void UpdateSceneries()
        {
            var sceneries = _telematicService.GetSceneries();
            SignalHub.GetSignal<UpdateSceneriesSignal>().Dispatch(sceneries);
        }

        public void UpdateSessions()
        {
            var sessions = _telematicService.GetSessions();
            SignalHub.GetSignal<UpdateSessionsSignal>().Dispatch(sessions);
        }

        /// <summary>
        /// A simulator already used in any mission, matched by serial number against Simulator, is
        /// left out of the list sent to the view.
        /// </summary>
        public void UpdateSimulators()
        {
            var simulators = _telematicService.GetSimulators();
            var filteredSimulators = new List<Simulator>();

            // Filtrar los simuladores, para que no estén en misiones activas
            foreach (var simulator in simulators)
            {
                // Comprobar si el simulador existe en alguna de las misiones activas
                var exists = _missions.Any(mission => mission.ContainsSimulator(simulator));

                // Si no existe en ninguna misión, agregarlo a la lista
                if (!exists)
                {
                    filteredSimulators.Add(simulator);
                }
            }

            SignalHub.GetSignal<UpdateSimulatorsSignal>().Dispatch(filteredSimulators);
        }

        public void UpdateVehicles()
        {
            var vehicles = _telematicService.GetVehicles();
            SignalHub.GetSignal<UpdateVehiclesSignal>().Dispatch(vehicles);
        }
    }
}
