/*
 * Coordinates the mission-control screen's child views: on startup it shows the control, settings
 * and telemetry panels and hides the add-mission and add-student panels, then opens and closes
 * those two panels in response to hub signals. Each transition records the active sub-screen in
 * _currentScreen. A back request reads that value and either closes the open panel or asks the
 * controller to leave the mission scope. Handlers registered in AddListeners are removed in
 * RemoveListeners, which ShutDown calls after shutting down child views and before destroying the
 * object.
 */
using System;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.Services.GUI;
using UnityEngine;
using VContainer;
using Object = UnityEngine.Object;

namespace Dalvovo.Application.PI.Instructor.Missions
{
    public class MissionsCanvasMediator : ScreenView
    {
        /// <summary>
        /// Last sub-screen passed to UpdateMissionScreen; GoBackScreen switches on it to decide
        /// what "back" means.
        /// </summary>
        private ScreenEnum _currentScreen;

        [SerializeField]
        private MissionsControlView _missionsControlView;

        [SerializeField]
        private MissionsSettingsView _missionsSettingsView;

        [SerializeField]
        private MissionsTelemetryView _missionsTelemetryView;

        [SerializeField]
        private AddMissionView _addMissionView;

        [SerializeField]
        private AddStudentView _addStudentView;

        public override ScreenEnum ScreenEnum => ScreenEnum.MissionControl;

        [Inject]
        public void Resolve(MissionsController controller)
        {
            // Stored in the base-class field; GoBackScreen casts it back to MissionsController, so
            // this injection must have happened before a back request arrives.
            _screenController = controller;
        }

        public override void Initialize()
        {
            base.Initialize();
            // Puts every panel into its default state and sets the current screen to
            // MissionControl.
            ShowMainScreens();
        }

        protected override void AddListeners()
        {
            base.AddListeners();

            SignalHub.GetSignal<ShowNewMissionSignal>().AddListener(ShowNewMission);
            SignalHub.GetSignal<ShowNewStudentSignal>().AddListener(ShowAddStudent);
            SignalHub.GetSignal<AddStudentSignal>().AddListener(HideAddStudent);
            SignalHub.GetSignal<AddNewMissionSignal>().AddListener(HideNewMission);
        }

        private void ShowAddStudent(bool fromMainScreen)
        {
            // The add-student panel receives the display of whichever view raised the request: the
            // control view when the signal flag is true, the settings view otherwise.
            _addStudentView.Show((fromMainScreen? _missionsControlView.Display : _missionsSettingsView.Display));
            UpdateMissionScreen(ScreenEnum.AddMissionStudent);
        }

        private void ShowNewMission()
        {
            _addMissionView.Show(1);
            UpdateMissionScreen(ScreenEnum.AddMission);
        }

        private void HideNewMission( Mission mission)
        {
            _addMissionView.Hide();
            // When reached through GoBackScreen the mission is null, so the settings view is shown
            // with no mission, as it is in ShowMainScreens.
            _missionsSettingsView.Show(mission,2);
            UpdateMissionScreen(ScreenEnum.MissionControl);
        }

        private void HideAddStudent()
        {
            _addStudentView.Hide();
            UpdateMissionScreen(ScreenEnum.MissionControl);
        }

        private void ShowMainScreens()
        {
            _missionsControlView.Show(1);
            _missionsSettingsView.Show(null,2);
            _missionsTelemetryView.Show(null,0);

            _addMissionView.Hide();
            _addStudentView.Hide();

            UpdateMissionScreen(ScreenEnum.MissionControl);
        }

        protected override void GoBackScreen(ScreenEnum screenTarget)
        {
            // Back requests aimed at any other screen are ignored.
            if (screenTarget != ScreenEnum.MissionControl)
                return;

            switch (_currentScreen)
            {
                // With no panel open, back leaves the mission scope through the controller instead
                // of closing a panel.
                case ScreenEnum.MissionControl:
                    ((MissionsController)_screenController).GoPreviousScope();
                    break;

                case ScreenEnum.AddMissionStudent:
                    HideAddStudent();
                    break;

                case ScreenEnum.AddMission:
                    HideNewMission(null);
                    break;

                default:
                    break;
            }
        }

        private void UpdateMissionScreen(ScreenEnum target)
        {
            // None never overwrites the recorded screen.
            if (target == ScreenEnum.None)
                return;

            _currentScreen = target;
        }

        public override void ShutDown()
        {
            _missionsControlView.ShutDown();
            _missionsSettingsView.ShutDown();
            _addMissionView.ShutDown();
            _addStudentView.ShutDown();

            // Removing the hub handlers before Destroy keeps later signals from reaching this
            // destroyed object.
            RemoveListeners();
            Destroy(gameObject);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();

            // Each removal mirrors a registration in AddListeners with the same method group; keep
            // the two lists in step.
            SignalHub.GetSignal<ShowNewMissionSignal>().RemoveListener(ShowNewMission);
            SignalHub.GetSignal<ShowNewStudentSignal>().RemoveListener(ShowAddStudent);
            SignalHub.GetSignal<AddStudentSignal>().RemoveListener(HideAddStudent);
            SignalHub.GetSignal<AddNewMissionSignal>().RemoveListener(HideNewMission);
        }

    }

}
