/*
 * Status screen that shows the session's elapsed time, fed by the session time manager's change
 * event. The time row starts hidden with empty text and appears on the first update. A
 * PSResetScreenSignal shuts the screen down, which removes its listeners and destroys it.
 */
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PS.Mvc;
using System;
using TMPro;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.Services.GUI.Mvc
{
    public class PSStatusScreenView : ScreenView
    {
        private ISessionTimeManager _sessionTimeManager;
        private GameObject _timeParentGameObject;

        [Header("PSPlayScreen")]
        [SerializeField]
        private TMP_Text _timeText;

        public override ScreenEnum ScreenEnum => ScreenEnum.PSStatus;

        [Inject]
        public void Resolve(ISessionTimeManager sessionTimeManager)
        {
            _sessionTimeManager = sessionTimeManager;
        }

        /// <summary>
        /// This replaces the base Initialize, so no localization pass runs here; it still adds the
        /// base signal listeners through AddListeners.
        /// </summary>
        public override void Initialize()
        {
            _timeText.text = "";
            // The label's parent is the row that gets hidden and shown, not the label itself.
            _timeParentGameObject = _timeText.transform.parent.gameObject;
            _timeParentGameObject.SetActive(false);
            AddListeners();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            _sessionTimeManager.OnElapsedTimeChanged += UpdateElapsedTime;
            SignalHub.GetSignal<PSResetScreenSignal>().AddListener(ShutDown);
        }
        
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            SignalHub.GetSignal<PSResetScreenSignal>().RemoveListener(ShutDown);
            _sessionTimeManager.OnElapsedTimeChanged -= UpdateElapsedTime;
        }

        private void UpdateElapsedTime(float elapsedTime)
        {
            if (!_timeParentGameObject.activeInHierarchy)
            {
                _timeParentGameObject.SetActive(true);
            }

            // Hours come from TotalHours so they don't wrap at 24: 3725 s gives 01:02:05 and 90000
            // s gives 25:00:00.
            TimeSpan timespan = TimeSpan.FromSeconds(elapsedTime);
            _timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                (int)timespan.TotalHours,
                timespan.Minutes,
                timespan.Seconds
                );
        }
    }
}
