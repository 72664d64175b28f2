/*
 * Forwards each instructor action on the missions screen to the shared MissionsModel and adds no
 * logic of its own. Every public method is a one-line pass-through, so checks, state changes and
 * results all live in the model. The controller only keeps a typed view of the model reference
 * that the base ScreenController holds.
 */
using Dalvovo.Application.PI.Instructor.Services;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    public class MissionsController : ScreenController
    {
        /// <summary>
        /// Casts the base class's _model on each access. The cast holds because the constructor
        /// accepts only a MissionsModel.
        /// </summary>
        MissionsModel MissionsModel { get { return (MissionsModel)_model; } }

        public MissionsController(MissionsModel model) : base(model)
        {
            // Stores the model again after the base constructor runs, so the cast in MissionsModel
            // always sees this instance.
            _model = model;
        }

        public void GoPreviousScope()
        {
            MissionsModel.GoPreviousScope();
        }

        public void GoMissionSettings(Mission missionInfo)
        {
            MissionsModel.GoMissionSettings(missionInfo);
        }

        public void GoNewMission()
        {
            MissionsModel.GoNewMission();
        }

        public void GoAddStudent(bool fromMainScreen)
        {
            MissionsModel.GoAddStudent(fromMainScreen);
        }

        public void CreateMission(
            string missionName,
            MissionStudent[] students,
            MissionMode missionMode,
            SessionInfo session)
        {
            // Name, students, mode and session go to the model unchanged; the model method behind
            // this is AddNewMission, not a method named CreateMission.
            MissionsModel.AddNewMission(
                missionName,
                students,
                missionMode,
                session);
        }

        public void RemoveMission(Mission missionInfo)
        {
            MissionsModel.RemoveMission(missionInfo);
        }

        public void AddStudentToCurrentMission(
            MissionStudent missionStudent)
        {
            MissionsModel.AddStudentToCurrentMission(missionStudent);
        }

        public void SelectStudent(string missionStudentSimulator)
        {
            MissionsModel.SelectStudent(missionStudentSimulator);
        }

        public void PauseStudent(string missionStudentSimulator)
        {
            MissionsModel.PauseStudent(missionStudentSimulator);
        }

        public void StopStudent(string missionStudentSimulator)
        {
            MissionsModel.StopStudent(missionStudentSimulator);
        }

        /// <summary>
        /// The Get methods return nothing and only ask the model to refresh. GetStudents and
        /// GetExercises pass an empty search term unless the caller gives one.
        /// </summary>
        public void GetStudents(
            string searchTerm = "")
        {
            MissionsModel.UpdateStudents(searchTerm);
        }

        public void GetExercises(string searchTerm = "")
        {
            MissionsModel.UpdateExercises(searchTerm);
        }

        public void GetSimulators()
        {
            MissionsModel.UpdateSimulators();
        }

        public void GetSceneries()
        {
            MissionsModel.UpdateSceneries();
        }

        public void GetVehicles()
        {
            MissionsModel.UpdateVehicles();
        }

        public void GetSessions()
        {
            MissionsModel.UpdateSessions();
        }

        public void GetAvailableSimulators()
        {
            MissionsModel.UpdateAvailableSimulators();
        }
    }
}
