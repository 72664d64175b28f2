/*
 * Adds a single student to the mission already in progress. The instructor picks a simulator, a
 * student and a vehicle from three dropdowns and enters a spawn point. Show re-registers listeners
 * and then asks the controller for students, available simulators and vehicles, whose lists reach
 * the dropdowns through the matching signals. SendStudentInfo reads the selected options and
 * passes a non-host MissionStudent to AddStudentToCurrentMission.
 */
using System.Collections.Generic;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services.Telematics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VContainer;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    public class AddStudentView : View
    {
        [Inject]
        public void Resolve(MissionsController missionsController)
        {
            _missionsController = missionsController;
        }

        /// <summary>
        /// Listeners are removed before being added, so repeated calls do not register handlers
        /// twice. The data requests come after, so the signal handlers are already attached.
        /// </summary>
        public void Show(int display = 1)
        {
            _canvas.targetDisplay = display;
            gameObject.SetActive(true);
            RemoveListeners();
            AddListeners();
            _missionsController.GetStudents("");
            _missionsController.GetAvailableSimulators();
            _missionsController.GetVehicles();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        protected override void AddListeners()
        {
            _addStudentButton.onClick.AddListener(SendStudentInfo);
            _spawnPointInput.onEndEdit.AddListener(ValidateSpawnPoint);
            
            SignalHub.GetSignal<UpdateAvailableSimulatorsSignal>().AddListener(UpdateSimulatorsInfo);
            SignalHub.GetSignal<UpdateStudentsSignal>().AddListener(UpdateStudentsInfo);
            SignalHub.GetSignal<UpdateVehiclesSignal>().AddListener(UpdateVehiclesInfo);
        }

        /// <summary>
        /// Rebuilds the simulator options from serial numbers, with the caption set to the first
        /// option. An empty list clears the options and leaves the caption unchanged; the student
        /// and vehicle handlers work the same way.
        /// </summary>
        private void UpdateSimulatorsInfo(List<SimulatorData> waitingSimulators)
        {
            _missionSimulatorDropdown.ClearOptions();
            
            foreach (SimulatorData waitingSimulator in waitingSimulators)
            {
                _missionSimulatorDropdown.options.Add(new TMP_Dropdown.OptionData(waitingSimulator.SerialNumber));
                _missionSimulatorDropdown.captionText.text = _missionSimulatorDropdown.options[0].text;
            }
        }

        /// <summary>
        /// Student options are NAME plus a space plus LAST_NAME, and that text is what
        /// SendStudentInfo sends as the student's name.
        /// </summary>
        private void UpdateStudentsInfo(List<Student> students)
        {
            _missionNameDropdown.ClearOptions();
            
            foreach (Student student in students)
            {
                string name = student.NAME + " " + student.LAST_NAME;
                _missionNameDropdown.options.Add(new TMP_Dropdown.OptionData(name));
                _missionNameDropdown.captionText.text = _missionNameDropdown.options[0].text;
            }
        }

        private void UpdateVehiclesInfo(List<Vehicle> vehicles)
        {
            _missionVehicleDropdown.ClearOptions();

            foreach (Vehicle vehicle in vehicles)
            {
                _missionVehicleDropdown.options.Add(new TMP_Dropdown.OptionData(vehicle.NAME));
                _missionVehicleDropdown.captionText.text = _missionVehicleDropdown.options[0].text;
            }
        }

        /// <summary>
        /// Sends the options currently selected in each dropdown. If any dropdown is empty, the
        /// method stops with a logged error only, and nothing appears on screen.
        /// </summary>
        private void SendStudentInfo()
        {
            // Validate dropdowns are not empty
            if (_missionSimulatorDropdown.options.Count == 0 || _missionNameDropdown.options.Count == 0 || _missionVehicleDropdown.options.Count == 0)
            {
                Debug.LogError("Inputs or dropdown are invalid");
                return;
            }
            string serialNumber = _missionSimulatorDropdown.options[_missionSimulatorDropdown.value].text;
            string studentName = _missionNameDropdown.options[_missionNameDropdown.value].text;
            string vehicle = _missionVehicleDropdown.options[_missionVehicleDropdown.value].text;
            // The spawn point is parsed with no fallback. ValidateSpawnPoint rewrites the field to
            // at least "1" whenever editing ends.
            int spawnPoint = int.Parse(_spawnPointInput.text);
            // The first argument is false, so students added here are never host.
            MissionStudent student = new MissionStudent(false, serialNumber, studentName, vehicle, spawnPoint);
            _missionsController.AddStudentToCurrentMission(student);
        }

        /// <summary>
        /// Clamps the spawn point to a whole number of at least 1. "0" and "-4" become "1", text
        /// that is not a number becomes "1", and "7" stays as it is.
        /// </summary>
        private void ValidateSpawnPoint(string text)
        {
            if (int.TryParse(text, out int value))
            {
                if (value < 1)
                {
                    _spawnPointInput.text = "1";
                }
            }
            else
            {
                _spawnPointInput.text = "1";
            }
        }

        /// <summary>
        /// Only listeners are removed; the dropdowns keep their options.
        /// </summary>
        public override void ShutDown()
        {
            RemoveListeners();
        }

        /// <summary>
        /// Removes the UI listeners added from code and the three signal handlers registered in
        /// AddListeners.
        /// </summary>
        protected override void RemoveListeners()
        {
            _addStudentButton.onClick.RemoveAllListeners();
            _spawnPointInput.onEndEdit.RemoveAllListeners();
            
            SignalHub.GetSignal<UpdateAvailableSimulatorsSignal>().RemoveListener(UpdateSimulatorsInfo);
            SignalHub.GetSignal<UpdateStudentsSignal>().RemoveListener(UpdateStudentsInfo);
            SignalHub.GetSignal<UpdateVehiclesSignal>().RemoveListener(UpdateVehiclesInfo);
        }

        [SerializeField] private Canvas _canvas;
        [SerializeField] private TMP_Dropdown _missionSimulatorDropdown;
        [SerializeField] private TMP_Dropdown _missionNameDropdown;
        [SerializeField] private TMP_Dropdown _missionVehicleDropdown;
        [SerializeField] private TMP_InputField _spawnPointInput;
        [SerializeField] private Button _addStudentButton;

        private MissionsController _missionsController;
    }
}
