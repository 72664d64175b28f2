/*
 * Declares the typed signals that carry mission events and data lists between MissionsModel and
 * the views. Each generic argument is the payload passed to Dispatch.
 */
using System.Collections.Generic;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services.Telematics;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    public class ShowNewMissionSignal : Signal { }
    /// <summary>
    /// The bool is the fromMainScreen flag passed by GoAddStudent.
    /// </summary>
    public class ShowNewStudentSignal : Signal<bool> { }
    public class AddStudentSignal : Signal { }
    public class AddNewMissionSignal : Signal<Mission> { }
    public class RemoveMissionSignal : Signal<Mission> { }
    public class UpdateMissionSignal : Signal<Mission> { }
    public class UpdateAvailableSimulatorsSignal : Signal<List<SimulatorData>> { }
    public class LoadMissionsSignal : Signal<List<Mission>> { }
    /// <summary>
    /// The payload is the simulator serial number followed by the elapsed time, both as strings
    /// from the network event.
    /// </summary>
    public class UpdateSessionTimeSignal : Signal<string, string> { }
    /// <summary>
    /// The payload is the removed student's simulator serial, not a name.
    /// </summary>
    public class RemoveStudentSignal : Signal<string> { }
    public class SelectStudentSignal : Signal<MissionStudent> { }
    public class UpdateStudentsSignal : Signal<List<Student>> { }
    public class UpdateSimulatorsSignal : Signal<List<Simulator>> { }
    public class UpdateExercisesSignal : Signal<List<Exercise>> { }
    public class UpdateSessionsSignal : Signal<List<Session>> { }
    public class UpdateVehiclesSignal : Signal<List<Vehicle>> { }
    public class UpdateSceneriesSignal : Signal<List<Scenery>> { }
}
