using Dalvovo.Application.Managers.Mvc;
using TMPro;
using UnityEngine;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    /// <summary>
    /// Telemetry screen: shows the student last selected in a student row, or the host of the
    /// mission it is shown with.
    /// </summary>
    public class MissionsTelemetryView : View
    {
        [SerializeField] private TextMeshProUGUI _studentText;

        [Header("General")]
        [SerializeField] private Canvas _canvas;

        public int Display => _canvas.targetDisplay;

        /// <summary>
        /// With no mission the panel is left empty until a student is selected.
        /// </summary>
        public void Show(Mission missionInfo, int display = 0)
        {
            _canvas.targetDisplay = display;
            gameObject.SetActive(true);
            RemoveListeners();
            AddListeners();
            _studentText.text = string.Empty;
            if (missionInfo == null)
            {
                return;
            }

            foreach (var student in missionInfo.Students)
            {
                if (student.IsHost)
                {
                    ShowStudent(student);
                }
            }
        }

        protected override void AddListeners()
        {
            SignalHub.GetSignal<SelectStudentSignal>().AddListener(ShowStudent);
        }

        private void ShowStudent(MissionStudent student)
        {
            _studentText.text =
                "Simulator: " + student.Simulator + (student.IsHost ? " #HOST" : "") + "\n" +
                "Alumno: " + student.Name + "\n" +
                "Vehicle: " + student.Vehicle + "\n" +
                $"Spawn: {student.SpawnPoint}\n";
        }

        public override void ShutDown()
        {
            RemoveListeners();
        }

        protected override void RemoveListeners()
        {
            SignalHub.GetSignal<SelectStudentSignal>().RemoveListener(ShowStudent);
        }
    }
}
