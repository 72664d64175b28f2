/*
 * Sets up the app's shared GUI. On Initialize it takes the popup, progress bar and infinite
 * progress bar managers from its own GameObject and hooks their static show events, so requests
 * are forwarded to those managers. It also builds the navigation bar from a prefab and localizes
 * it. Resolve supplies the resolver and the localization service and must run before Initialize.
 * Popups are localized after the manager has filled them. Shutdown removes the event hooks and
 * tears down the navigation view.
 */
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.Services.Localization;
using System.Collections.Generic;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.Services.GUI
{
    public class GUIService : BaseMonoService, IGUIService
    {
        [SerializeField]
        private NavigationView _navigationViewPrefab;

        /// <summary>
        /// Filled by Resolve and used in Initialize to build the navigation view, so that view's
        /// own [Inject] methods receive their dependencies.
        /// </summary>
        private IObjectResolver _resolver;
        private ILocalizationService _localizationService;
        private PopUpManager _popUpManager;
        private ProgressBarManager _progressBarManager;
        private InfiniteProgressBarManager _infiniteProgressBarManager;
        private NavigationView _navigationView;

        public event ChangeScenery OnChangeScenery;

        [Inject]
        public void Resolve(IObjectResolver resolver, ILocalizationService localizationService)
        {
            _resolver = resolver;
            _localizationService = localizationService;
        }

        public override void Initialize()
        {
            _infiniteProgressBarManager = GetComponent<InfiniteProgressBarManager>();
            _popUpManager = GetComponent<PopUpManager>();
            _progressBarManager = GetComponent<ProgressBarManager>();
            // These are static events, so the handlers stay attached beyond this object until
            // Shutdown or OnDestroy removes them.
            IInfiniteProgressBarElement.onShowInfiniteProgressBar += ShowInfiniteProgressBar;
            IProgressBarElement.onShowProgressBar += ShowProgressBar;
            IPopUpElement.onShowPopUp += ShowPopUp;

            _navigationView = _resolver.Instantiate(_navigationViewPrefab);
            _navigationView.Initialize();
            _localizationService.LocalizeTexts(_navigationView.gameObject);

            // Readiness is raised only after the navigation view exists, is initialized and is
            // localized.
            RaiseServiceReady(this);
        }

        public override void Shutdown()
        {
            IInfiniteProgressBarElement.onShowInfiniteProgressBar -= ShowInfiniteProgressBar;
            IProgressBarElement.onShowProgressBar -= ShowProgressBar;
            IPopUpElement.onShowPopUp -= ShowPopUp;

            _navigationView.ShutDown();
        }

        #region Destroy Signals
        /// <summary>
        /// Removing a handler that Shutdown already removed does nothing, so this is harmless after
        /// Shutdown.
        /// </summary>
        public void OnDestroy()
        {
            IProgressBarElement.onShowProgressBar -= ShowProgressBar;
        }
        #endregion

        #region Callbacks
        private void ShowInfiniteProgressBar(string titleText, string loadingText)
        {
            _infiniteProgressBarManager.ShowProgressBar(titleText, loadingText);
        }

        public void ShowPopUp(IPopUpData data)
        {
            // The manager fills the popup first, and then its whole GameObject is passed to the
            // localization service.
            _localizationService.LocalizeTexts(_popUpManager.ShowPopUp(data));
        }

        public void ShowProgressBar(Queue<string> chunks)
        {
            _progressBarManager.ShowProgressBar(chunks);
        }
        #endregion
    }
}
