/*
 * Builds a mission from an instructor form (name, free or timed duration, mission mode, scenery
 * and one row per student) and hands the result to MissionsController.CreateMission. Show resets
 * the form and re-registers listeners. AddListeners asks the controller for sceneries, vehicles,
 * students and available simulators; the lists carried by the matching SignalHub signals are
 * cached in fields. Each student row is a SelectStudentView kept in _missionStudentViews, and
 * after any row changes every row's dropdowns are rebuilt so a student or simulator chosen in one
 * row is marked as taken in the others. Saving checks the form, turns rows into MissionStudent
 * values and validates them before building the SessionInfo.
 */
using Assets.dalvovo.core.application.managers.exercise;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services.Telematics;
using Dalvovo.Utils;
using SFB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using VContainer;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    public class AddMissionView : View
    {
        [Inject]
        public void Resolve(MissionsController missionsController)
        {
            _missionsController = missionsController;
        }

        /// <summary>
        /// Opens the form on the given canvas display and puts it back to its defaults. Listeners
        /// are removed before being added, so calling Show again without Hide does not register
        /// each handler twice.
        /// </summary>
        public void Show(int display = 1)
        {
            _canvas.targetDisplay = display;
            gameObject.SetActive(true);
            
            RemoveListeners();
            AddListeners();
            
            _nameInputField.text = "Mission test";
            _durationInputField.text = "00";
            _consoleText.text = "";
            _durationDropdown.value = 0;
            _durationDropdown.RefreshShownValue();
            // Setting the dropdown value fires onValueChanged only when the value actually
            // changes, so free mode is applied directly here. This keeps the duration field hidden
            // even when the dropdown was already at 0.
            UpdateDurationMode(_durationDropdown.value);
            // Rows left from an earlier use of the form are destroyed, so every Show starts with
            // no students.
            RemoveStudents();

            _missionsController.GetSceneries();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Wires the UI events and the four data signals first, then asks the controller for the
        /// data. The Update*Info handlers below take the lists carried by the matching signals.
        /// </summary>
        protected override void AddListeners()
        {
            _addStudentButton.onClick.AddListener(AddStudent);
            _saveButton.onClick.AddListener(SendMissionInfo);
            _durationDropdown.onValueChanged.AddListener(UpdateDurationMode);
            _missionModeDropdown.onValueChanged.AddListener(UpdateMissionMode);
            _durationInputField.onEndEdit.AddListener(ParseDurationInput);
            _loadExercise.onClick.AddListener(LoadExerciseInfo);
            
            SignalHub.GetSignal<UpdateStudentsSignal>().AddListener(UpdateStudentsInfo);
            SignalHub.GetSignal<UpdateAvailableSimulatorsSignal>().AddListener(UpdateSimulatorsInfo);
            SignalHub.GetSignal<UpdateVehiclesSignal>().AddListener(UpdateVehiclesInfo);
            SignalHub.GetSignal<UpdateSceneriesSignal>().AddListener(UpdateSceneriesInfo);
            
            _missionsController.GetSceneries();
            _missionsController.GetVehicles();
            _missionsController.GetStudents("");
            _missionsController.GetAvailableSimulators();
        }

        /// <summary>
        /// Pads a whole number to at least two digits when editing ends: "5" becomes "05", "123"
        /// stays "123" and "-3" becomes "-03".
        /// </summary>
        private void ParseDurationInput(string duration)
        {
            // Text that is not a number is left as typed; the save checks refuse it.
            if (!int.TryParse(duration, out int durationValue))
                return;
            _durationInputField.text = durationValue.ToString("D2");
        }

        /// <summary>
        /// Option 1 is timed mode, which shows the duration field's parent. Any other option hides
        /// it and resets the text to "00", which is the duration sent for free missions.
        /// </summary>
        private void UpdateDurationMode(int option)
        {
            bool timedMode = option == 1;
            _durationInputField.transform.parent.gameObject.SetActive(timedMode);

            if (!timedMode)
            {
                _durationInputField.text = "00";
            }
        }

        /// <summary>
        /// Option 1 is exercise mode. Any mode change drops a loaded exercise and resets the
        /// scenery to the first option. In exercise mode the scenery dropdown is locked, since
        /// LoadExerciseInfo sets it from the exercise file.
        /// </summary>
        private void UpdateMissionMode(int option)
        {
            _exerciseSetup = null;
            _exercisePath = "";
            bool exerciseMode = option == 1;
            _loadExercise.gameObject.SetActive(exerciseMode);
                
            _exerciseName.transform.parent.gameObject.SetActive(exerciseMode);
            
            _missionSceneryDropdown.interactable = !exerciseMode;
            _missionSceneryDropdown.value = 0;
            _missionSceneryDropdown.RefreshShownValue();
            _exerciseName.text = "";
        }

        /// <summary>
        /// Rebuilds the scenery options in list order, with the caption set to the first option.
        /// With an empty list the options are cleared and the caption is left as it was.
        /// </summary>
        private void UpdateSceneriesInfo(List<Scenery> sceneries)
        {
            _missionSceneryDropdown.ClearOptions();
            
            foreach (Scenery scenery in sceneries)
            {
                _missionSceneryDropdown.options.Add(new TMP_Dropdown.OptionData(scenery.NAME));
                _missionSceneryDropdown.captionText.text = _missionSceneryDropdown.options[0].text;
            }
        }

        /// <summary>
        /// Caches the simulator list and refreshes every existing row, keeping simulators chosen in
        /// other rows marked as taken.
        /// </summary>
        private void UpdateSimulatorsInfo(List<SimulatorData> availableSimulators)
        {
            _simulators = availableSimulators;
            UpdateAllSimulatorDropdowns();
        }

        private void UpdateStudentsInfo(List<Student> students)
        {
            _students = students;
            UpdateAllStudentDropdowns();
        }

        /// <summary>
        /// Vehicles are only cached. Existing rows keep their vehicle options, and only rows added
        /// after this receive the new list in AddStudent.
        /// </summary>
        private void UpdateVehiclesInfo(List<Vehicle> vehicles)
        {
            _vehicles = vehicles;
        }

        /// <summary>
        /// Adds one student row. The names and simulators already chosen in the rows are gathered
        /// first. No row is added unless at least one student and one simulator are left over: with
        /// two students loaded and both already chosen, the error is shown and nothing is created.
        /// </summary>
        private void AddStudent()
        {
            _consoleText.text = "";

            HashSet<string> selectedStudentNames = new HashSet<string>(_missionStudentViews.ConvertAll(s => s.StudentName));
            HashSet<string> selectedSimulators = new HashSet<string>(_missionStudentViews.ConvertAll(s => s.SimulatorName));

            if (!IsStudentAvailable(selectedStudentNames, selectedSimulators))
            {
                ShowError("No hay estudiantes o simuladores disponibles.");
                return;
            }

            SelectStudentView selectStudentView = Instantiate(_selectStudentPrefab, _studentsContainer);
            selectStudentView.transform.SetParent(_studentsContainer, false);
            // The new row takes the sibling index of the add button's parent. When that parent
            // sits in the same container, the row lands just before it, so the add control stays
            // after the rows.
            int newSiblingIndex = _addStudentButton.transform.parent.GetSiblingIndex();
            selectStudentView.transform.SetSiblingIndex(newSiblingIndex);
            // canBeHost turns false as soon as any existing row is already host.
            bool canBeHost = true;
            
            foreach (var item in _missionStudentViews)
            {
                if (item.IsHost)
                {
                    canBeHost = false;
                }
            }
            
            selectStudentView.Initialize(_missionsController, canBeHost);
            selectStudentView.UpdateStudentOptions(_students, selectedStudentNames, string.Empty);
            selectStudentView.UpdateSimulatorOptions(_simulators, selectedSimulators, string.Empty);
            selectStudentView.UpdateVehicleOptions(_vehicles);
            // These four events are unsubscribed in RemoveStudent, so the handlers stay attached
            // only as long as the row is in the form.
            selectStudentView.OnStudentChanged += UpdateAllStudentDropdowns;
            selectStudentView.OnSimulatorChanged += UpdateAllSimulatorDropdowns;
            selectStudentView.OnHostSelected += SelectHost;
            selectStudentView.OnRemoveSelected += RemoveStudent;

            // The row joins the list before the refresh, so its own choice is counted as taken for
            // the other rows.
            _missionStudentViews.Add(selectStudentView);
            UpdateAllStudentDropdowns();
            UpdateAllSimulatorDropdowns();
        }

        /// <summary>
        /// Students are compared as NAME plus a space plus LAST_NAME against the rows' StudentName
        /// values, and simulators by serial number. Both caches start empty, so before any signal
        /// arrives this returns false.
        /// </summary>
        private bool IsStudentAvailable(HashSet<string> selectedStudentNames, HashSet<string> selectedSimulators)
        {
            List<string> availableStudents = _students
                .ConvertAll(s => s.NAME + " " + s.LAST_NAME)
                .FindAll(s => !selectedStudentNames.Contains(s));

            List<string> availableSimulators = _simulators
                .ConvertAll(s => s.SerialNumber)
                .FindAll(s => !selectedSimulators.Contains(s));

            return availableStudents.Count > 0 && availableSimulators.Count > 0;
        }

        /// <summary>
        /// Detaches one row. The row leaves the list, is shut down, loses its four handlers and has
        /// its GameObject destroyed. The remaining rows are then refreshed so the freed student and
        /// simulator can be picked again.
        /// </summary>
        private void RemoveStudent(SelectStudentView studentView)
        {
            _missionStudentViews.Remove(studentView);
            studentView.ShutDown();
            studentView.OnStudentChanged -= UpdateAllStudentDropdowns;
            studentView.OnSimulatorChanged -= UpdateAllSimulatorDropdowns;
            studentView.OnHostSelected -= SelectHost;
            studentView.OnRemoveSelected -= RemoveStudent;
            Destroy(studentView.gameObject);
            UpdateAllStudentDropdowns();
            UpdateAllSimulatorDropdowns();
        }

        /// <summary>
        /// Walks the container's children from the last index down and removes each one that has a
        /// SelectStudentView, skipping children without that component. The list is cleared
        /// afterwards, so it ends empty even for entries that were not children of the container.
        /// </summary>
        private void RemoveStudents()
        {
            for (int i = _studentsContainer.childCount - 1; i >= 0; i--)
            {
                if (_studentsContainer.GetChild(i).TryGetComponent(out SelectStudentView studentView))
                {
                    RemoveStudent(studentView);
                }
            }
            _missionStudentViews.Clear();
        }

        /// <summary>
        /// Collects the non-blank student names chosen across all rows; a row with a blank choice
        /// adds nothing. Every row's student options are then rebuilt from the full list with that
        /// set, and each row also receives its own current choice.
        /// </summary>
        private void UpdateAllStudentDropdowns()
        {
            HashSet<string> selectedStudentNames = new HashSet<string>();

            foreach (var studentView in _missionStudentViews)
            {
                if (!string.IsNullOrWhiteSpace(studentView.StudentName))
                {
                    selectedStudentNames.Add(studentView.StudentName);
                }
            }

            foreach (var studentView in _missionStudentViews)
            {
                string currentSelection = studentView.StudentName;
                studentView.UpdateStudentOptions(_students, selectedStudentNames, currentSelection);
            }
        }

        /// <summary>
        /// Same rebuild as UpdateAllStudentDropdowns, keyed on simulator serial numbers.
        /// </summary>
        private void UpdateAllSimulatorDropdowns()
        {
            HashSet<string> selectedSimulators = new HashSet<string>();

            foreach (var studentView in _missionStudentViews)
            {
                if (!string.IsNullOrWhiteSpace(studentView.SimulatorName))
                {
                    selectedSimulators.Add(studentView.SimulatorName);
                }
            }

            foreach (var studentView in _missionStudentViews)
            {
                string currentSelection = studentView.SimulatorName;
                studentView.UpdateSimulatorOptions(_simulators, selectedSimulators, currentSelection);
            }
        }

        /// <summary>
        /// Called by a row that was made host. DisableHost is called on every other row, and the
        /// selecting row is left untouched.
        /// </summary>
        private void SelectHost(SelectStudentView selectStudentView)
        {
            foreach (var student in _missionStudentViews)
            {
                if (student != selectStudentView)
                {
                    student.DisableHost();
                }
            }
        }

        /// <summary>
        /// Opens a single-file picker for .tm files, starting in the StreamingAssets tm/exercises
        /// folder. OpenFilePanel returns an array of paths, which Path.Combine joins into one
        /// string. A cancelled dialog gives an empty array, which becomes an empty string and ends
        /// the method.
        /// </summary>
        private void LoadExerciseInfo()
        {
            string filePath = Path.Combine(StandaloneFileBrowser.OpenFilePanel(
                "Open Exercise",
                Path.Combine(UnityEngine.Application.streamingAssetsPath, "tm/exercises"),
                "tm",
                false));

            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            
            _exercisePath = filePath;
            // The path was stored just before parsing; SendMissionInfo sends it as
            // exerciseElements.
            _exerciseSetup = JsonUtils.LoadFromFile<ExerciseSetup>(filePath);
            
            if (_exerciseSetup != null)
            {
                // Scenery names are matched ignoring case, so an exercise naming "city" selects an
                // option shown as "City".
                int sceneryIndex = _missionSceneryDropdown.options.FindIndex(
                    option => string.Equals(option.text, _exerciseSetup.exerciseInitialConfig.scenery, StringComparison.OrdinalIgnoreCase)
                    );

                // An exercise whose scenery is not offered is refused, so that no mission goes out
                // with another scenery.
                if (sceneryIndex < 0)
                {
                    ShowError($"La escena '{_exerciseSetup.exerciseInitialConfig.scenery}' del ejercicio no está disponible.");
                    _exerciseSetup = null;
                    _exercisePath = "";
                    return;
                }

                _missionSceneryDropdown.value = sceneryIndex;
                _missionSceneryDropdown.RefreshShownValue();
                _exerciseName.text = _exerciseSetup.exerciseInitialConfig.exerciseName;
            }
        }

        /// <summary>
        /// Checks the form and, if every check passes, sends the mission to the controller. The
        /// first failing check writes its message to the console text and stops, and nothing is
        /// sent.
        /// </summary>
        private void SendMissionInfo()
        {
            _consoleText.text = "";
            
            // Rejects a form with no rows, no scenery options, or a blank name or duration.
            if (_missionStudentViews.Count == 0 || _missionSceneryDropdown.options.Count == 0 || string.IsNullOrWhiteSpace(_durationInputField.text) || string.IsNullOrWhiteSpace(_nameInputField.text))
            {
                ShowError("Inputs or dropdown are invalid");
                return;
            }

            // The one-minute minimum applies only in timed mode and only when the text parses as a
            // whole number. A timed duration of "00" is refused here.
            if (_durationDropdown.value == 1 && !string.IsNullOrEmpty(_durationInputField.text) && int.TryParse(_durationInputField.text, out int durationValue))
            {
                if (durationValue < 1)
                {
                    ShowError("Duration time mode must have a minimum of one minute");
                    return;
                }
            }

            string missionName = _nameInputField.text;
            MissionStudent[] missionStudents = GetStudents();

            if (!ValidateStudents(missionStudents))
            {
                return;
            }

            // The mode is read from the visible option text, ignoring case. If that text names no
            // MissionMode member, TryParse leaves missionMode at the enum's default value.
            Enum.TryParse(_missionModeDropdown.options[_missionModeDropdown.value].text, true, out MissionMode missionMode);

            // Weather, weather intensity and time of day come from the loaded exercise. Without an
            // exercise they are sent as empty strings.
            string weatherType = _exerciseSetup != null ? _exerciseSetup.exerciseInitialConfig.weather.ToString() : "";
            string weatherIntensity = _exerciseSetup != null ? _exerciseSetup.exerciseInitialConfig.weatherIntensity.ToString() : "";
            string dayTime = _exerciseSetup != null ? _exerciseSetup.exerciseInitialConfig.dayTime.ToString() : "";

            // durationType is FREE for dropdown option 0 and TIMED for any other. duration is the
            // field text as shown, for example "05".
            SessionInfo sessionInfo = new SessionInfo
            {
                scenery = _missionSceneryDropdown.options[_missionSceneryDropdown.value].text,
                durationType = _durationDropdown.value == 0 ? "FREE" : "TIMED",
                duration = _durationInputField.text,
                connectionTime = "",
                exerciseElements = _exercisePath,
                weatherType = weatherType,
                weatherIntensity = weatherIntensity,
                dayTime = dayTime
            };

            _missionsController.CreateMission(missionName, missionStudents, missionMode, sessionInfo);
        }

        /// <summary>
        /// Builds one MissionStudent per row, in the order the rows were added.
        /// </summary>
        private MissionStudent[] GetStudents()
        {
            List<MissionStudent> missionStudents = new List<MissionStudent>();
            foreach (SelectStudentView studentView in _missionStudentViews)
            {
                var missionStudent = new MissionStudent(studentView.IsHost, studentView.SimulatorName, studentView.StudentName, studentView.VehicleName, studentView.SpawnPoint);
                missionStudents.Add(missionStudent);
            }
            return missionStudents.ToArray();
        }

        /// <summary>
        /// Requires distinct student names, distinct simulators and exactly one host. HashSet.Add
        /// returns false for a value already seen, which finds duplicates in one pass. For example,
        /// two rows both marked host pass the name and simulator checks but fail at the second
        /// host; with no host at all the loop ends and the last check fails.
        /// </summary>
        private bool ValidateStudents(MissionStudent[] students)
        {
            HashSet<string> studentNames = new HashSet<string>();
            HashSet<string> simulators = new HashSet<string>();
            bool hasHost = false;

            foreach (var student in students)
            {
                if (!studentNames.Add(student.Name))
                {
                    ShowError($"El estudiante '{student.Name}' está duplicado.");
                    return false;
                }

                if (!simulators.Add(student.Simulator))
                {
                    ShowError($"El simulador '{student.Simulator}' está asignado a más de un estudiante.");
                    return false;
                }

                if (student.IsHost)
                {
                    if (hasHost)
                    {
                        ShowError("Solo puede haber un estudiante marcado como host.");
                        return false;
                    }
                    hasHost = true;
                }
            }

            if (!hasHost)
            {
                ShowError("Debe haber al menos un host");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only one message shows at a time; AddStudent and SendMissionInfo clear it before
        /// checking again.
        /// </summary>
        private void ShowError(string message)
        {
            _consoleText.text = message;
        }

        /// <summary>
        /// Rows are removed first, so their handlers are detached before the view's own listeners.
        /// </summary>
        public override void ShutDown()
        {
            RemoveStudents();
            RemoveListeners();
        }
        
        /// <summary>
        /// RemoveAllListeners drops only listeners added from code, so handlers set up in the
        /// Inspector stay. The signal handlers are removed by the same method groups registered in
        /// AddListeners.
        /// </summary>
        protected override void RemoveListeners()
        {
            _addStudentButton.onClick.RemoveAllListeners();
            _saveButton.onClick.RemoveAllListeners();
            _durationDropdown.onValueChanged.RemoveAllListeners();
            _missionModeDropdown.onValueChanged.RemoveAllListeners();
            _durationInputField.onEndEdit.RemoveAllListeners();
            _loadExercise.onClick.RemoveAllListeners();
            
            SignalHub.GetSignal<UpdateStudentsSignal>().RemoveListener(UpdateStudentsInfo);
            SignalHub.GetSignal<UpdateAvailableSimulatorsSignal>().RemoveListener(UpdateSimulatorsInfo);
            SignalHub.GetSignal<UpdateVehiclesSignal>().RemoveListener(UpdateVehiclesInfo);
            SignalHub.GetSignal<UpdateSceneriesSignal>().RemoveListener(UpdateSceneriesInfo);
        }

        [SerializeField] private Canvas _canvas;
        [SerializeField] private TMP_InputField _nameInputField;
        [SerializeField] private TMP_InputField _durationInputField;
        [SerializeField] private TMP_Dropdown _durationDropdown;
        [SerializeField] private TMP_Dropdown _missionModeDropdown;
        [SerializeField] private TMP_Dropdown _missionSceneryDropdown;
        [SerializeField] private TextMeshProUGUI _consoleText;
        [SerializeField] private Button _saveButton;

        [Header("Exercise")]
        [SerializeField] private Button _loadExercise;
        [SerializeField] private TextMeshProUGUI _exerciseName;
        
        [FormerlySerializedAs("_missionStudentPrefab")]
        [Header("Students")]
        [SerializeField] private SelectStudentView _selectStudentPrefab;
        [SerializeField] private Transform _studentsContainer;
        [SerializeField] private Button _addStudentButton;

        private MissionsController _missionsController;

        /// <summary>
        /// The rows currently in the form. GetStudents and the dropdown refreshes read this list,
        /// not the container's children.
        /// </summary>
        private readonly List<SelectStudentView> _missionStudentViews = new List<SelectStudentView>();

        /// <summary>
        /// Null when no exercise is loaded. LoadExerciseInfo sets it, and a mission mode change or
        /// a scenery mismatch clears it.
        /// </summary>
        private ExerciseSetup _exerciseSetup;
        private string _exercisePath;

        /// <summary>
        /// Latest lists from the signals. They start empty, so the availability check and row setup
        /// work before any data arrives.
        /// </summary>
        private List<SimulatorData> _simulators = new List<SimulatorData>();
        private List<Student> _students = new List<Student>();
        private List<Vehicle> _vehicles = new List<Vehicle>();
    }
}
