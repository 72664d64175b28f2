/*
 * Binds the StartRecord and StopRecord button actions to the record service once the input service
 * is ready. This happens at once in Initialize if it is already ready; otherwise it waits for
 * OnServiceReady. The handlers are kept in fields so that Dispose can unsubscribe the same
 * instances.
 */
using System;
using Dalvovo.Application.Services;
using VContainer.Unity;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// Starts and stops the recording with the Record actions, which the cabin's StartRecord and
    /// StopRecord buttons feed.
    /// </summary>
    public class RecordInput : IInitializable, IDisposable
    {
        private readonly IInputService _inputService;
        private readonly IRecordService _recordService;

        /// <summary>
        /// Kept so that Dispose passes the identical delegate instances. A newly written lambda
        /// would not match the subscribed one.
        /// </summary>
        private Action<InputEventData> _startRecord;
        private Action<InputEventData> _stopRecord;

        public RecordInput(IInputService inputService, IRecordService recordService)
        {
            _inputService = inputService;
            _recordService = recordService;
        }

        public void Initialize()
        {
            if (_inputService.IsServiceReady)
            {
                OnInputServiceReady(_inputService);
                return;
            }

            _inputService.OnServiceReady += OnInputServiceReady;
        }

        private void OnInputServiceReady(IService inputService)
        {
            // Unsubscribes first, so that a second ready event cannot subscribe the buttons twice.
            _inputService.OnServiceReady -= OnInputServiceReady;

            // The event data is ignored. Any press just starts or stops the recording.
            _startRecord = data => _recordService.StartRecording();
            _stopRecord = data => _recordService.StopRecording();
            _inputService.SubscribeButtonPressed(_startRecord, RewiredActions.Record.StartRecord);
            _inputService.SubscribeButtonPressed(_stopRecord, RewiredActions.Record.StopRecord);
        }

        public void Dispose()
        {
            _inputService.UnsubscribeButtonPressed(_startRecord, RewiredActions.Record.StartRecord);
            _inputService.UnsubscribeButtonPressed(_stopRecord, RewiredActions.Record.StopRecord);
        }
    }
}
