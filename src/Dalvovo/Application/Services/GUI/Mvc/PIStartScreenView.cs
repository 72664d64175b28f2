/*
 * Start screen with buttons for the instructor and TM modes and for telematics, plus a label
 * showing the application version. The injected PIController is kept in the base _screenController
 * field and cast back to PIController for each button action. Button handlers are added alongside
 * the base signal listeners and removed with them.
 */
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PI.Core;
using Dalvovo.Application.PI.Mvc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VContainer;

namespace Dalvovo.Application.Services.GUI.Mvc
{
    public class PIStartScreenView : ScreenView
    {
        [Header("PIStartScreen")]
        [SerializeField]
        private Button _instructorButton; 
        [SerializeField]
        private Button _tmButton;
        [SerializeField]
        private ScreenEnum _tmScreen; 
        [SerializeField]
        private Button _telematicsButton;
        [SerializeField]
        private TextMeshProUGUI _versionText;

        public override ScreenEnum ScreenEnum => ScreenEnum.PIStart;

        [Inject]
        public void Resolve(PIController controller)
        {
            // Assigning the base field also lets the inherited GoBackScreen and GoForwardScreen
            // navigate through this controller.
            _screenController = controller;
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            _instructorButton.onClick.AddListener(GoToInstructor);
            _tmButton.onClick.AddListener(GoToTM);
            _telematicsButton.onClick.AddListener(OpenTelematics);
            // Set here, so the label is rewritten from the player settings' version each time
            // listeners are added.
            _versionText.text = UnityEngine.Application.version;
        }

        private void GoToInstructor()
        {
            ((PIController)_screenController).GoToScope(PIMode.INSTRUCTOR);
        }

        private void GoToTM()
        {
            ((PIController)_screenController).GoToScope(PIMode.TM);
        }

        private void OpenTelematics()
        {
            ((PIController)_screenController).OpenTelematics();
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            _instructorButton.onClick.RemoveListener(GoToInstructor);
            _tmButton.onClick.RemoveListener(GoToTM);
            _telematicsButton.onClick.RemoveListener(OpenTelematics);
        }
    }
}
