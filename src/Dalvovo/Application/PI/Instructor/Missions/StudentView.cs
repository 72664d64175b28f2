/*
 * Shows one student in a running mission, bound to a MissionStudent and keyed by its Simulator
 * value. The select, pause and stop buttons forward requests for that simulator to
 * MissionsController. Hub signals refresh the elapsed-time label and remove the row when a removal
 * names its simulator. Every handler reads _missionStudent, so Initialize must be called before
 * the row receives clicks or signals.
 */
using System;
using Dalvovo.Application.Managers.Mvc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    public class StudentView : View
    {
        private MissionStudent _missionStudent;
        private MissionsController _controller;

        [SerializeField]
        private TextMeshProUGUI _id;

        [SerializeField]
        private TextMeshProUGUI _name;

        [SerializeField]
        private TextMeshProUGUI _time;

        [SerializeField]
        private Button _selectButton;

        [SerializeField]
        private Button _pauseButton;

        [SerializeField]
        private Button _stopButton;

        public string SimulatorID
        {
            get { return _missionStudent.Simulator; }
        }

        public MissionStudent Student => _missionStudent;

        public void Initialize(MissionStudent missionStudent, MissionsController missionsController)
        {
            // Must be set before AddListeners and SetInfo, because every handler and label reads
            // it.
            _missionStudent = missionStudent;
            _controller = missionsController;

            AddListeners();
            SetInfo();
        }

        protected override void AddListeners()
        {
            _selectButton.onClick.AddListener(SelectStudent);
            _pauseButton.onClick.AddListener(PauseSession);
            _stopButton.onClick.AddListener(StopSession);

            SignalHub.GetSignal<UpdateSessionTimeSignal>().AddListener(UpdateTime);
            SignalHub.GetSignal<RemoveStudentSignal>().AddListener(RemoveStudent);
        }

        private void RemoveStudent(string id)
        {
            // Exact, case-sensitive match, unlike the case-insensitive comparison in UpdateTime.
            if (_missionStudent.Simulator != id)
                return;

            // ShutDown unsubscribes and destroys this row, so it is not removed from any list
            // here.
            ShutDown();
        }

        private void SelectStudent()
        {
            _controller.SelectStudent(_missionStudent.Simulator);
        }

        private void PauseSession()
        {
            _controller.PauseStudent(_missionStudent.Simulator); 
        }

        private void StopSession()
        {
            _controller.StopStudent(_missionStudent.Simulator);
        }

        private void SetInfo()
        {
            // Host rows get a "#HOST" suffix; other rows end with a trailing space.
            _id.text = _missionStudent.Simulator + " " + (_missionStudent.IsHost? "#HOST" : "");
            _name.text = _missionStudent.Name;
            // Placeholder shown until the first matching time signal arrives.
            _time.text = "--:--:--";
        }

        private void UpdateTime(string serialNumber, string time)
        {
            // Serial numbers are compared case-insensitively; signals for other simulators are
            // ignored.
            if (serialNumber.ToLower() != _missionStudent.Simulator.ToLower())
                return;

            // Non-numeric time is ignored and the last shown value stays.
            if (!float.TryParse(time, out float floatTime)) 
                return;


            TimeSpan timeSpan = TimeSpan.FromSeconds(floatTime);
            // Hours come from TotalHours, so they keep counting past a day instead of wrapping:
            // 90061 seconds shows 25:01:01. Fractions are dropped, so 3725.9 seconds shows
            // 01:02:05.
            _time.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                (int)timeSpan.TotalHours,
                timeSpan.Minutes,
                timeSpan.Seconds);
        }


        protected override void RemoveListeners()
        {
            // Removes the hub handlers, so signals raised after destruction do not reach this row.
            SignalHub.GetSignal<RemoveStudentSignal>().RemoveListener(RemoveStudent);
            SignalHub.GetSignal<UpdateSessionTimeSignal>().RemoveListener(UpdateTime);
        }

        public override void ShutDown()
        {
            RemoveListeners();
            Destroy(gameObject);
        }
    }
}
