/*
 * Binds the reset-traffic input action to ITrafficService.ResetTraffic for as long as this object
 * lives. Initialize subscribes at once when the input service is already ready, and otherwise
 * waits for its ready event. Dispose removes both the ready handler and the button subscription.
 */
using System;
using VContainer.Unity;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
    public class TrafficInput : IInitializable, IDisposable
    {
        private readonly IInputService _inputService;
        private readonly ITrafficService _trafficService;

        private Action<InputEventData> _resetTraffic;

        public TrafficInput(IInputService inputService, ITrafficService trafficService)
        {
            _inputService = inputService;
            _trafficService = trafficService;
        }

        public void Initialize()
        {
            if (_inputService.IsServiceReady)
            {
                OnInputServiceReady(_inputService);
            }
            else
            {
                _inputService.OnServiceReady += OnInputServiceReady;
            }
        }

        private void OnInputServiceReady(IService inputService)
        {
            // Unsubscribing here keeps the binding to a single subscription, whether this runs
            // from the event or directly from Initialize.
            _inputService.OnServiceReady -= OnInputServiceReady;

            // The delegate is kept in a field so that Dispose can pass the same instance to
            // UnsubscribeButtonPressed.
            _resetTraffic = (InputEventData data) => { _trafficService.ResetTraffic(); };
            _inputService.SubscribeButtonPressed(_resetTraffic, InputActions.RESET_TRAFFIC);
        }

        public void Dispose()
        {
            // If input never became ready, _resetTraffic is still null here, and the wait for the
            // ready event ends.
            _inputService.OnServiceReady -= OnInputServiceReady;
            _inputService.UnsubscribeButtonPressed(_resetTraffic, InputActions.RESET_TRAFFIC);
        }
    }
}
