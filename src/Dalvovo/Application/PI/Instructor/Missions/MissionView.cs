/*
 * Shows one mission as a UI card and forwards its two buttons to the controller. Initialize stores
 * the mission and controller, fills the text, then wires the buttons, so it must run before any
 * click. ShutDown destroys the card's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Dalvovo.Application.Managers.Mvc;
using TMPro;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    public class MissionView : View
    {
        [SerializeField]
        private TextMeshProUGUI _titleText;
        [SerializeField]
        private TextMeshProUGUI _descriptionText;

        [SerializeField]
        private Button _mainButton;
        [SerializeField]
        private Button _finishButton;
        
        private MissionsController _missionsController;
        private Mission _missionInfo;

        public Mission MissionInfo { get => _missionInfo; }

        public void Initialize(Mission missionInfo, MissionsController controller)
        {
            _missionInfo = missionInfo;
            _missionsController = controller;
            SetInfo();
            AddListeners();
        }

        protected override void AddListeners()
        {
            // The lambdas read the fields when clicked, so each click passes whichever mission is
            // stored at that time.
            _mainButton.onClick.AddListener(() => { _missionsController.GoMissionSettings(_missionInfo); });
            _finishButton.onClick.AddListener(() => { _missionsController.RemoveMission(_missionInfo);  });
        }
        private void SetInfo()
        {
            _titleText.text = _missionInfo.Name ?? "";
            // The host lines come from the first student with IsHost set, or show "###" when none
            // is set; Participantes counts every student, the host included.
            _descriptionText.text =
                $"Id: {_missionInfo.Id}\n" +
                "Host: " + GetHostId() + '\n' +
                "Alumno: " + GetHostName() + '\n' +
                $"Participantes: {_missionInfo.Students.Count}\n" +
                "Modo: " + _missionInfo.Mode.ToString() + '\n' +
                "Map: " + _missionInfo.Scenery + '\n' +
                "Duration: " + _missionInfo.Duration + '\n'; 
        }

        /// <summary>
        /// Scans the students in list order and returns the first host's Simulator value, so with
        /// several hosts only the first appears.
        /// </summary>
        private string GetHostId()
        {
            foreach (var student in _missionInfo.Students)
            {
                if (student.IsHost)
                {
                    return student.Simulator;
                }
            }

            return "###";
        }

        /// <summary>
        /// Runs the same scan as GetHostId, so both lines describe the same student.
        /// </summary>
        private string GetHostName()
        {
            foreach (var student in _missionInfo.Students)
            {
                if (student.IsHost)
                {
                    return student.Name;
                }
            }

            return "###";
        }

        public override void ShutDown()
        {
            Destroy(gameObject);
        }
    }
}
