/*
 * One row of the add-mission form, where the user picks a simulator, student, vehicle, spawn point
 * and host flag. The owner refills the student and simulator dropdowns through the Update*Options
 * methods. It passes in the entries already taken elsewhere, so the row offers only free entries
 * plus its own current choice. During a refill the dropdown's change listener is detached, so a
 * refill does not raise OnStudentChanged or OnSimulatorChanged. User actions are reported through
 * the public Action fields, and Initialize has to run before the row is used because it attaches
 * all listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services.Telematics;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    public class SelectStudentView : View
    {
        private MissionsController _missionsController;
        private AddMissionView _addMissionView;

        [SerializeField]
        private Toggle _hostToggle;

        [SerializeField]
        private TMP_Dropdown _simulatorDropdown;

        [SerializeField]
        private TMP_Dropdown _studentDropdown;

        [SerializeField]
        private TMP_Dropdown _vehicleDropdown;

        [SerializeField]
        private TMP_InputField _spawnPointInput;

        [SerializeField]
        private Button _removeButton;

        public bool IsHost
        {
            // Reads the toggle directly; no copy of the host state is kept.
            get { return _hostToggle.isOn; }
        }

        public Action OnStudentChanged;
        public Action OnSimulatorChanged;
        public Action<SelectStudentView> OnHostSelected;
        public Action<SelectStudentView> OnRemoveSelected;

        public string SimulatorName
        {
            get {
                // An out-of-range index returns an empty string instead of throwing; for example,
                // an empty dropdown has Count 0 and value 0, and 0 <= 0.
                if (_simulatorDropdown.options.Count <= _simulatorDropdown.value)
                {
                    return "";
                }
                return _simulatorDropdown.options[_simulatorDropdown.value].text;
            }
        }

        public string StudentName
        {
            get{
                if (_studentDropdown.options.Count <= _studentDropdown.value)
                {
                    return "";
                }
                // Same guard as SimulatorName; the text has the "NAME LAST_NAME" form built in
                // UpdateStudentOptions.
                return _studentDropdown.options[_studentDropdown.value].text; 
            } 
        }

        public string VehicleName
        {
            // Requires at least one vehicle option, because the indexer throws when the list is
            // empty.
            get { return _vehicleDropdown.options[_vehicleDropdown.value].text; }
        }

        public int SpawnPoint
        {
            // int.Parse throws on non-numeric text; the property relies on ValidateSpawnPoint
            // having reset invalid text to "1" when editing ended.
            get { return int.Parse(_spawnPointInput.text); }
        }



        //PUBLIC

        public void Initialize(MissionsController missionsController, bool isHost)
        {
            _missionsController = missionsController;

            // A true flag leaves the toggle as it is; only a false flag clears it.
            if (!isHost)
            {
                // This runs before AddListeners, so clearing the toggle here cannot call
                // ChangeHost.
                DisableHost();
            }

            AddListeners();
        }
        protected override void AddListeners()
        {
            _studentDropdown.onValueChanged.AddListener(OnStudentSelected);
            _simulatorDropdown.onValueChanged.AddListener(OnSimulatorSelected);
            _hostToggle.onValueChanged.AddListener(ChangeHost);
            _spawnPointInput.onEndEdit.AddListener(ValidateSpawnPoint);
            // The lambda passes this row, so a single handler can tell which row asked to be
            // removed.
            _removeButton.onClick.AddListener(() => { OnRemoveSelected?.Invoke(this); });
        }

        private void OnStudentSelected(int index)
        {
            OnStudentChanged?.Invoke();
        }

        public void UpdateStudentOptions(List<Student> allStudents, HashSet<string> selectedNames, string currentSelection)
        {
           // Detached so that the programmatic option and value changes below do not report a user
           // selection; it is reattached at the end.
           _studentDropdown.onValueChanged.RemoveListener(OnStudentSelected);
           _studentDropdown.ClearOptions();

            List<string> availableOptions = new List<string>();
            foreach (Student student in allStudents)
            {
                // Option text is "NAME LAST_NAME". selectedNames and currentSelection must use the
                // same form, because they are matched against it as plain strings.
                string optionName = $"{student.NAME} {student.LAST_NAME}";

                // Hides names taken by other rows but keeps this row's own choice. For example,
                // with students X and Y both in selectedNames and currentSelection Y, only Y is
                // offered.
                if (!selectedNames.Contains(optionName) || optionName == currentSelection)
                {
                    availableOptions.Add(optionName);
                }
            }

            foreach (string option in availableOptions)
            {
                _studentDropdown.options.Add(new TMP_Dropdown.OptionData(option));
            }

            // Keeps the previous choice if it is still offered, and otherwise falls back to the
            // first entry. If no options remain, value is left untouched.
            int idx = _studentDropdown.options.FindIndex(opt => opt.text == currentSelection);
            if (idx >= 0)
            {
                _studentDropdown.value = idx;
            }
            else if (_studentDropdown.options.Count > 0)
            {
                _studentDropdown.value = 0;
            }

            // Redraws the caption to match the rebuilt list and the chosen index.
            _studentDropdown.RefreshShownValue();
            _studentDropdown.onValueChanged.AddListener(OnStudentSelected);
        }

        private void OnSimulatorSelected(int index)
        {
            OnSimulatorChanged?.Invoke();
        }

        public void UpdateSimulatorOptions(List<SimulatorData> allSimulators, HashSet<string> selectedSimulators, string currentSelection)
        {
            _simulatorDropdown.onValueChanged.RemoveListener(OnSimulatorSelected);
            _simulatorDropdown.ClearOptions();

            List<string> availableOptions = new List<string>();
            foreach (SimulatorData simulator in allSimulators)
            {
                string serialNumber = simulator.SerialNumber;

                // Simulators are identified by serial number, which is the string that
                // SimulatorName later returns.
                if (!selectedSimulators.Contains(serialNumber) || serialNumber == currentSelection)
                {
                    availableOptions.Add(serialNumber);
                }
            }

            foreach (string option in availableOptions)
            {
                _simulatorDropdown.options.Add(new TMP_Dropdown.OptionData(option));
            }

            int idx = _simulatorDropdown.options.FindIndex(opt => opt.text == currentSelection);
            if (idx >= 0)
            {
                _simulatorDropdown.value = idx;
            }
            else if (_simulatorDropdown.options.Count > 0)
            {
                _simulatorDropdown.value = 0;
            }

            _simulatorDropdown.RefreshShownValue();

            _simulatorDropdown.onValueChanged.AddListener(OnSimulatorSelected);
        }

        public void UpdateVehicleOptions(List<Vehicle> vehicles)
        {
            // Vehicles are not filtered and have no change listener. Only the caption is set to
            // the first option; value is not reassigned.
            _vehicleDropdown.ClearOptions();

            foreach (Vehicle vehicle in vehicles)
            {
                _vehicleDropdown.options.Add(new TMP_Dropdown.OptionData(vehicle.NAME));
            }

            if (_vehicleDropdown.options.Count > 0)
            {
                _vehicleDropdown.captionText.text = _vehicleDropdown.options[0].text;
            }
        }

        private void ChangeHost(bool value)
        {
            // Only switching the toggle on raises OnHostSelected; switching it off is silent.
            if(!value)
                return;

            OnHostSelected?.Invoke(this);
        }

        private void ValidateSpawnPoint(string text)
        {

            // Normalizes on end of edit: "0" or "-3" become "1", non-numeric or empty text becomes
            // "1", and "4" stays as typed.
            if (int.TryParse(text, out int parsed))
            {
                if (parsed < 1)
                {
                    _spawnPointInput.text = "1";
                }
            }
            else
            {
                _spawnPointInput.text = "1";
            }

        }

        public void DisableHost()
        {
            // Once listeners are attached this fires ChangeHost with false, which returns early,
            // so no host event is raised.
            _hostToggle.isOn = false;
        }

        public override void ShutDown()
        {
            // Only detaches listeners; unlike StudentView, this row's GameObject is not destroyed
            // here.
            RemoveListeners();
        }
    }
}
