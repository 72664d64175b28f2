/*
 * Connects the replay screen's controls to the replay service and shows its progress. AddListeners
 * binds each control and the OnProgress event, and RemoveListeners unbinds the same handlers. The
 * exit button goes through the flow manager to the previous scope. The loop toggle is first set
 * from the replay manager's info, and the service is then set to match it.
 */
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.PI.Replay.Core;
using Dalvovo.Application.PI.Replay.Services;
using Dalvovo.Application.Services.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VContainer;

namespace Dalvovo.Application.PI.Replay.Mvc
{
    /// <summary>
    /// The replay's controls: play, pause, go to a frame, loop, the frame reached out of the last
    /// one, and the way back to the PI start screen. Looping starts as ReplayInfo.xml says.
    /// </summary>
    public class ReplayScreenView : AbstractGUIScreen
    {
        [Header("ReplayScreen")]
        [SerializeField]
        private Button _playButton;
        [SerializeField]
        private Button _pauseButton;
        [SerializeField]
        private TMP_InputField _frameInput;
        [SerializeField]
        private Toggle _loopToggle;
        [SerializeField]
        private TextMeshProUGUI _progressText;
        [SerializeField]
        private Button _exitButton;

        private IReplayService _replayService;
        private IReplayManager _replayManager;
        private IFlowManager _flowManager;

        public override ScreenEnum ScreenEnum => ScreenEnum.Replay;

        /// <summary>
        /// Called by injection. AddListeners and RemoveListeners dereference these fields, so
        /// injection has to run before the listeners are bound.
        /// </summary>
        [Inject]
        public void Resolve(IReplayService replayService, IReplayManager replayManager, IFlowManager flowManager)
        {
            _replayService = replayService;
            _replayManager = replayManager;
            _flowManager = flowManager;
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            // Method groups are passed here and again in RemoveListeners. Delegates built from the
            // same target and method compare equal, so the removal matches.
            _playButton.onClick.AddListener(_replayService.Play);
            _pauseButton.onClick.AddListener(_replayService.PauseReplay);
            _frameInput.onEndEdit.AddListener(GoToFrame);
            _loopToggle.onValueChanged.AddListener(EnableLoop);
            _exitButton.onClick.AddListener(_flowManager.UpdateToPreviousScope);
            // The service raises this with the frame it reached, and ShowProgress turns it into
            // the text.
            _replayService.OnProgress += ShowProgress;
            // The change listener is already attached, so if isOn actually changes, the Toggle
            // fires EnableLoop.
            _loopToggle.isOn = _replayManager.Info.EnableLoop;
            // If the value did not change, no event fires. This line keeps the service in step
            // either way.
            _replayService.EnableLoop = _loopToggle.isOn;
        }

        private void GoToFrame(string frame)
        {
            // Input that is not a whole number, including empty text, is ignored. For example,
            // "12" asks for frame 12 and "abc" does nothing. No range check is made here.
            if (int.TryParse(frame, out var index))
                _replayService.GoToIndex(index);
        }

        private void EnableLoop(bool enable) => _replayService.EnableLoop = enable;

        /// <summary>
        /// For example, reaching frame 40 of a replay whose LastIndex is 250 shows "40 / 250".
        /// </summary>
        private void ShowProgress(int index) => _progressText.text = $"{index} / {_replayService.LastIndex}";

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            // These must be the same handlers that AddListeners bound, or they would stay attached
            // to the controls.
            _playButton.onClick.RemoveListener(_replayService.Play);
            _pauseButton.onClick.RemoveListener(_replayService.PauseReplay);
            _frameInput.onEndEdit.RemoveListener(GoToFrame);
            _loopToggle.onValueChanged.RemoveListener(EnableLoop);
            _exitButton.onClick.RemoveListener(_flowManager.UpdateToPreviousScope);
            _replayService.OnProgress -= ShowProgress;
        }
    }
}
