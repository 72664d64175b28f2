using System.Collections.Generic;
using System.Linq;
using Dalvovo.Application.Managers.Mvc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VContainer;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    /// <summary>
    /// Details screen for one mission. _currentMission is the mission shown, set by Show and by
    /// UpdateMissionSignal, and cleared by CleanInfo.
    /// </summary>
    public class MissionsSettingsView : View
    {
        private readonly List<StudentView> _activeStudentViews = new List<StudentView>();
        
        private MissionsController _missionsController;
        private Mission _currentMission;
        
        [Header("Prefabs")] 
        [SerializeField] private StudentView _studentPrefab;

        [Header("Mission")] 
        [SerializeField] private TextMeshProUGUI _idMissionText;
        [SerializeField] private TextMeshProUGUI _durationMissionText;
        [SerializeField] private Button _pauseButton;
        [SerializeField] private Button _finishButton;

        [Header("Students")] 
        [SerializeField] private Transform _studentContainer;
        [SerializeField] private Button _addStudentButton;
        [SerializeField] private Button _enterToMissionButton;

        [Header("General")]
        [SerializeField] private Canvas _canvas;

        public int Display => _canvas.targetDisplay;
        
        [Inject]
        public void Resolve(MissionsController missionsController)
        {
            _missionsController = missionsController;
        }
        
        /// <summary>
        /// Listeners are re-added even when missionInfo is null. In that case the previous mission
        /// and its text stay on screen.
        /// </summary>
        public void Show(Mission missionInfo, int display = 2)
        {
            _canvas.targetDisplay = display;
            gameObject.SetActive(true);
            RemoveListeners();
            AddListeners();
            if (missionInfo == null)
            {
                return;
            }
            _currentMission = missionInfo;
            UpdateMissionInfo(_currentMission);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        protected override void AddListeners()
        {
            // Reads _currentMission at click time, so it acts on the mission shown, or passes null
            // after CleanInfo.
            _finishButton.onClick.AddListener(() => { _missionsController.RemoveMission(_currentMission); });
            _addStudentButton.onClick.AddListener(() => { _missionsController.GoAddStudent(false); });
            SignalHub.GetSignal<UpdateMissionSignal>().AddListener(UpdateMissionInfo);
            SignalHub.GetSignal<RemoveMissionSignal>().AddListener(CleanInfo);
        }

        private void CleanInfo(Mission missionInfo)
        {
            // Only the removal of the displayed mission clears this screen.
            if (_currentMission == null || _currentMission.Id != missionInfo.Id)
            {
                return;
            }

            _currentMission = null;
            _idMissionText.text = string.Empty;
            _durationMissionText.text = string.Empty;
            RemoveStudents();
        }
        
        /// <summary>
        /// Shows whichever mission the signal carries, without comparing Id; it becomes the
        /// mission that Finish acts on.
        /// </summary>
        private void UpdateMissionInfo(Mission missionInfo)
        {
            _currentMission = missionInfo;
            // The id field displays the mission's Name.
            _idMissionText.text = missionInfo.Name;
            _durationMissionText.text = missionInfo.Duration;
            
            AddStudentsView(missionInfo);
        }

        private void AddStudentsView(Mission missionInfo)
        {
            // Sort students: host-enabled first
            var sortedStudents = missionInfo.Students.OrderByDescending(s => s.IsHost).ToList();

            var newStudents = sortedStudents.ToHashSet(); // HashSet for efficient lookup
            // A row that destroyed itself on RemoveStudentSignal is dropped, so it is neither
            // shut down again nor taken for a row of its simulator.
            _activeStudentViews.RemoveAll(v => v == null);
            // Walking backwards keeps indices valid while RemoveAt shrinks the list. Dropped views
            // are shut down, which destroys them.
            for (var i = _activeStudentViews.Count - 1; i >= 0; i--)
            {
                var studentView = _activeStudentViews[i];
                if (!newStudents.Contains(studentView.Student))
                {
                    studentView.ShutDown();
                    studentView.gameObject.SetActive(false);
                    _activeStudentViews.RemoveAt(i);
                }
            }

            // Add new students in sorted order (maintains host-first order)
            foreach (var student in sortedStudents)
            {
                // There is one view per student. Every view, old or new, is moved to the end in
                // turn, so the container keeps the host-first order.
                var existingView = _activeStudentViews.FirstOrDefault(v => v.Student == student);
                if (existingView == null)
                {
                    existingView = Instantiate(_studentPrefab, _studentContainer);
                    existingView.Initialize(student, _missionsController);
                                    
                    _activeStudentViews.Add(existingView);
                }
                existingView.transform.SetAsLastSibling();
            }
        }

        private void RemoveStudents()
        {
            // Walks the container's children, so views deactivated in AddStudentsView are shut
            // down as well. Children without a StudentView are skipped.
            for (int i = _studentContainer.childCount - 1; i >= 0; i--)
            {
                _studentContainer.GetChild(i).TryGetComponent(out StudentView studentView);
                if (studentView != null)
                {
                    studentView.ShutDown();
                }
            }

            _activeStudentViews.Clear();
        }
        
        public override void ShutDown()
        {
            RemoveStudents();
            RemoveListeners();
        }

        protected override void RemoveListeners()
        {
            // Listeners assigned in the Inspector are not removed by RemoveAllListeners.
            _finishButton.onClick.RemoveAllListeners();
            _addStudentButton.onClick.RemoveAllListeners();
            SignalHub.GetSignal<UpdateMissionSignal>().RemoveListener(UpdateMissionInfo);
            SignalHub.GetSignal<RemoveMissionSignal>().RemoveListener(CleanInfo);
        }
    }
}
