/*
 * Base class for full screens driven by the navigation signals. Initialize localizes the screen
 * and subscribes to the swap, back and forward signals. On a swap, every screen whose enum differs
 * from the new one shuts itself down, so only the announced screen remains. Back and forward
 * signals carry a screen enum, and only the screen with that enum asks its controller to go to its
 * back or next target; subclasses that navigate assign _screenController in their own Resolve.
 */
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.Services.GUI.Mvc;
using Dalvovo.Application.Services.Localization;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.Services.GUI
{
    public abstract class ScreenView : View
    {
        protected ScreenController _screenController;
        private ILocalizationService _localizationService;

        [Header("Screen View")]
        [SerializeField]
        protected ScreenEnum _backScreen;
        [SerializeField]
        protected ScreenEnum _nextScreen;

        public abstract ScreenEnum ScreenEnum { get; }
        public ScreenEnum BackScreen => _backScreen;
        public ScreenEnum NextScreen => _nextScreen;
        /// <summary>
        /// A target of ScreenEnum.None means that direction is not allowed: NavigationView hides
        /// the button and NavigationModel ignores the request.
        /// </summary>
        public bool AllowNext => _nextScreen != ScreenEnum.None;
        public bool AllowBack => _backScreen != ScreenEnum.None;

        [Inject]
        public void Resolve(ILocalizationService localizationService)
        {
            _localizationService = localizationService;
        }

        /// <summary>
        /// Resolve must have run first, since localization needs the injected service.
        /// </summary>
        public override void Initialize()
        {
            LocalizeTexts();
            AddListeners();
        }        

        protected override void AddListeners()
        {
            SignalHub.GetSignal<SwapScreenViewSignal>().AddListener(CheckScreen);
            SignalHub.GetSignal<GoBackScreenSignal>().AddListener(GoBackScreen);
            SignalHub.GetSignal<GoForwardScreenSignal>().AddListener(GoForwardScreen);
        }

        public override void ShutDown()
        {
            RemoveListeners();

            Destroy(gameObject);
        }

        private void LocalizeTexts()
        {
            _localizationService.LocalizeTexts(gameObject);
        }

        #region Callbacks
        protected virtual void GoBackScreen(ScreenEnum screenTarget)
        {
            // Every screen receives the signal; this filter makes only the current one act.
            if (screenTarget != ScreenEnum)
            {
                return;
            }

            _screenController.GoToScreen(BackScreen);
        }

        protected virtual void GoForwardScreen(ScreenEnum screenTarget)
        {
            if (screenTarget != ScreenEnum)
            {
                return;
            }

            _screenController.GoToScreen(NextScreen);
        }

        private void CheckScreen(ScreenView currentScreen)
        {
            // The announced screen keeps itself; any other listening screen removes its listeners
            // and destroys its GameObject.
            if(currentScreen.ScreenEnum == ScreenEnum)
            {
                return;
            }

            ShutDown();
        }
        #endregion

        protected override void RemoveListeners()
        {
            SignalHub.GetSignal<SwapScreenViewSignal>().RemoveListener(CheckScreen);
            SignalHub.GetSignal<GoBackScreenSignal>().RemoveListener(GoBackScreen);
            SignalHub.GetSignal<GoForwardScreenSignal>().RemoveListener(GoForwardScreen);
        }
    }
}
