/*
 * Shows the instructor's mission list and the details of one mission. It reacts to mission signals
 * from SignalHub by creating, sorting, updating and removing MissionView rows and StudentView
 * rows. Show removes and then adds the listeners, so calling it again re-registers them rather
 * than stacking them. _currentMission is the mission in the details panel, and the host lookups
 * read it. ShutDown tears down both row lists and unsubscribes.
 */
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.PI.Instructor.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VContainer;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    public class MissionsControlView : View
    {
        private readonly List<MissionView> _missionViews = new List<MissionView>();
        private readonly List<StudentView> _activeStudentViews = new List<StudentView>();

        private MissionsController _missionsController;
        private IInstructorNetworkService _networkService;
        /// <summary>
        /// The mission in the details panel. AddMission and UpdateMissionInfo set it, and
        /// RemoveMission clears it only when that same mission is removed.
        /// </summary>
        private Mission _currentMission;

        [Header("Prefabs")] 
        [SerializeField] private MissionView _missionPrefab;
        [SerializeField] private StudentView _studentPrefab;

        [Header("General")] 
        [SerializeField] private Transform _missionsContainer;
        [SerializeField] private Transform _studentContainer;
        [SerializeField] private TextMeshProUGUI _currentMissionInfoText;
        [SerializeField] private Button _addMissionButton;
        [SerializeField] private Button _addStudentButton;
        [SerializeField] private Button _enterToMissionButton;

        [SerializeField] private Canvas _canvas;

        public int Display => _canvas.targetDisplay;
        
        /// <summary>
        /// VContainer calls this through method injection. It must run before Show, because
        /// AddListeners builds a delegate from the controller.
        /// </summary>
        [Inject]
        public void Resolve(MissionsController controller)
        {
            _missionsController = controller;
        }

        /// <summary>
        /// Listeners are removed before being added, so repeated Show calls keep one subscription
        /// per handler.
        /// </summary>
        public void Show(int display = 1)
        {
            _canvas.targetDisplay = display;
            gameObject.SetActive(true);
            RemoveListeners();
            AddListeners();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        protected override void AddListeners()
        {
            _addMissionButton.onClick.AddListener(_missionsController.GoNewMission);
            // A lambda is needed to pass the argument, and only RemoveAllListeners in
            // RemoveListeners can detach it.
            _addStudentButton.onClick.AddListener(() => { _missionsController.GoAddStudent(true); });
            SignalHub.GetSignal<LoadMissionsSignal>().AddListener(LoadMissions);
            SignalHub.GetSignal<AddNewMissionSignal>().AddListener(AddMission);
            SignalHub.GetSignal<RemoveMissionSignal>().AddListener(RemoveMission);
            SignalHub.GetSignal<UpdateMissionSignal>().AddListener(UpdateMissionInfo);
        }

        private void LoadMissions(List<Mission> missions)
        {
            foreach (var mission in missions)
            {
                AddMission(mission);
            }
        }
        
        /// <summary>
        /// Each added mission becomes the current one. When LoadMissions receives [A, B, C], C ends
        /// up in the details panel.
        /// </summary>
        private void AddMission(Mission missionInfo)
        {
            var missionView = Instantiate(_missionPrefab, _missionsContainer);
            missionView.Initialize(missionInfo, _missionsController);
            _missionViews.Add(missionView);
            _currentMission = missionInfo;
            SortMissionViews();
            UpdateMissionInfo(_currentMission);
        }

        /// <summary>
        /// _currentMission is assigned first because GetHostId and GetHostName read that field, not
        /// the parameter. After the text is built, the student rows are reconciled to this mission.
        /// </summary>
        private void UpdateMissionInfo(Mission missionInfo)
        {
            _currentMission = missionInfo;
            _currentMissionInfoText.text =
                $"Id: {missionInfo.Id}\n" +
                $"Host: " + GetHostId() + "\n" +
                $"Alumno: " + GetHostName() + "\n" +
                $"Participantes: {missionInfo.Students.Count}\n" +
                $"Modo: " + missionInfo.Mode + "\n" +
                $"Map: " + missionInfo.Scenery + "\n" +
                $"Duration: " + missionInfo.Duration + "\n";
            AddStudentsView(missionInfo);
        }

        /// <summary>
        /// Returns the Simulator of the first student flagged IsHost. It returns "###" if the list
        /// has no host or is empty.
        /// </summary>
        private string GetHostId()
        {
            foreach (var student in _currentMission.Students)
            {
                if (student.IsHost)
                {
                    return student.Simulator;
                }
            }
            
            return "###";
        }

        private string GetHostName()
        {
            foreach (var student in _currentMission.Students)
            {
                if (student.IsHost)
                {
                    return student.Name;
                }
            }
            
            return "###";
        }

        /// <summary>
        /// OrderByDescending is stable and puts true before false. For example, students [X,
        /// H(host), Y] become [H, X, Y], with the non-hosts keeping their relative order.
        /// </summary>
        private void AddStudentsView(Mission missionInfo)
        {
            // Sort students: host-enabled first
            var sortedStudents = missionInfo.Students.OrderByDescending(s => s.IsHost).ToList();

            // Views are matched by student, so a row whose student is not in this mission, even
            // on the same simulator, is replaced.
            var newStudents = sortedStudents.ToHashSet(); // HashSet for efficient lookup
            // A row that destroyed itself on RemoveStudentSignal is dropped, so it is neither
            // shut down again nor taken for a row of its simulator.
            _activeStudentViews.RemoveAll(v => v == null);
            // Walking backwards keeps indices valid while RemoveAt shrinks the list. Views dropped
            // here are shut down, which destroys them.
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
                // Every view, old or new, is moved to the end in turn, so the container keeps the
                // host-first order.
                var existingView = _activeStudentViews.FirstOrDefault(v => v.Student == student);
                // A student with no matching row gets a new view, which is created under the
                // container and tracked in the list.
                if (existingView == null)
                {
                    existingView = Instantiate(_studentPrefab, _studentContainer);
                    existingView.Initialize(student, _missionsController);
                                    
                    _activeStudentViews.Add(existingView);
                }
                existingView.transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Walks the container's children from last to first instead of the tracked list, so every
        /// StudentView under the container is shut down, tracked or not. The list is cleared after
        /// the loop.
        /// </summary>
        private void RemoveStudents()
        {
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
        
        /// <summary>
        /// Removes every mission view whose Id matches, walking backwards so RemoveAt does not skip
        /// entries. The details panel is reset only when the removed Id is the current mission. For
        /// example, if Id 5 is shown and Id 3 is removed, only Id 3's row goes.
        /// </summary>
        private void RemoveMission(Mission missionInfo)
        {
            for (int i = _missionViews.Count - 1; i >= 0; i--)
            {
                if (_missionViews[i].MissionInfo.Id == missionInfo.Id)
                {
                    _missionViews[i].ShutDown();
                    _missionViews.RemoveAt(i);
                }
            }
            
            if (_currentMission == null || missionInfo.Id != _currentMission.Id)
            {
                return;
            }
            
            // Clears the values but keeps the labels, so the panel layout stays the same.
            _currentMissionInfoText.text = "Id:\n" + 
            "Host:\n" +
            "Alumno:\n" +
            "Participantes:\n" +
            "Modo:\n" +
            "Map:\n" +
            "Duration:\n";
            _currentMission = null;
            RemoveStudents();
        }
        
        /// <summary>
        /// Orders the views by ascending Id and moves each one to the last child index in turn. Ids
        /// [3, 1, 2] are moved as 1, then 2, then 3, ending as 1, 2, 3. The add button is then
        /// moved after them so it stays the final child.
        /// </summary>
        private void SortMissionViews()
        {
            var sortedMissionViews = _missionViews.OrderBy(mv => mv.MissionInfo.Id).ToList();
            foreach (var missionView in sortedMissionViews)
            {
                missionView.transform.SetSiblingIndex(_missionsContainer.childCount - 1);
            }
            _addMissionButton.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Shuts down each tracked mission view and then empties the list. Views that are not in
        /// _missionViews are not touched.
        /// </summary>
        private void RemoveMissionsView()
        {
            foreach (var mission in _missionViews)
            {
                mission.ShutDown();
            }
            
            _missionViews.Clear();
        }
        
        /// <summary>
        /// Students are removed first, then missions, then listeners. _currentMission and the info
        /// text are left unchanged.
        /// </summary>
        public override void ShutDown()
        {
            RemoveStudents();
            RemoveMissionsView();
            RemoveListeners();
        }

        protected override void RemoveListeners()
        {
            // RemoveAllListeners clears the runtime listeners on each button, including the lambda
            // added for the student button.
            _addMissionButton.onClick.RemoveAllListeners();
            _addStudentButton.onClick.RemoveAllListeners();
            SignalHub.GetSignal<LoadMissionsSignal>().RemoveListener(LoadMissions);
            SignalHub.GetSignal<AddNewMissionSignal>().RemoveListener(AddMission);
            SignalHub.GetSignal<RemoveMissionSignal>().RemoveListener(RemoveMission);
            SignalHub.GetSignal<UpdateMissionSignal>().RemoveListener(UpdateMissionInfo);
        }
    }
}
