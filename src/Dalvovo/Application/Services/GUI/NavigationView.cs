/*
 * Back/next navigation bar. When a SwapScreenViewSignal announces a new screen, the bar shows only
 * the buttons that screen allows, hides itself if neither is allowed, and tells the controller
 * which screen is current. Button clicks go through the controller to the model, which checks the
 * current screen and dispatches the back or forward signal.
 */
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.Services.GUI.Mvc;
using UnityEngine;
using VContainer;
using UnityEngine.UI;

namespace Dalvovo.Application.Services.GUI
{
    public class NavigationView : View
    {
        private NavigationController _controller;

        [Header("Menu")]
        [SerializeField]
        private Button _backButton;
        [SerializeField]
        private Button _nextButton;
        [SerializeField]
        private GameObject _navigationBar; 
        
        [Inject]
        public void Resolve(NavigationController controller)
        {
            _controller = controller;
        }

        public override void Initialize()
        {
            AddListeners();
        }

        protected override void AddListeners()
        {
            _backButton.onClick.AddListener(GoBack);
            _nextButton.onClick.AddListener(GoNext);
            SignalHub.GetSignal<SwapScreenViewSignal>().AddListener(SwapScreenView);
        }

        private void SwapScreenView(ScreenView newScreenView)
        {
            // E.g. a screen with a back target but no next target shows only the back button, and
            // the bar stays visible.
            _nextButton.gameObject.SetActive(newScreenView.AllowNext);
            _backButton.gameObject.SetActive(newScreenView.AllowBack);
            _navigationBar.SetActive(newScreenView.AllowNext || newScreenView.AllowBack);
            // This keeps the model's current screen set, since the model reads it on every back or
            // next click.
            _controller.SetScreen(newScreenView.ScreenEnum);
        }

        private void GoBack()
        {
            _controller.GoBackScreen();
        }

        private void GoNext()
        {
            _controller.GoForwardScreen();
        }

        /// <summary>
        /// Called by GUIService.Shutdown.
        /// </summary>
        public override void ShutDown()
        {
            RemoveListeners();
            Destroy(gameObject);
        }

        protected override void RemoveListeners()
        {
            _backButton.onClick.RemoveListener(GoBack);
            _nextButton.onClick.RemoveListener(GoNext);
            SignalHub.GetSignal<SwapScreenViewSignal>().RemoveListener(SwapScreenView);
        }
    }
}
