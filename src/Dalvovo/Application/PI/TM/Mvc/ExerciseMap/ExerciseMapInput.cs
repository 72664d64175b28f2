/*
 * Connects the input service to the map controller, with VContainer calling Initialize, Tick and
 * Dispose through the interfaces the class implements. Initialize either sets up at once or waits
 * for the service's ready event. Setup builds four handlers that read the current Rewired mouse
 * screen position and subscribes them to select press and release, add press and the zoom axis.
 * Tick polls the select action every frame to report drags, and Dispose removes the ready handler
 * and all four subscriptions.
 */
using Dalvovo.Application.Services;
using System;
using UnityEngine;
using VContainer.Unity;

namespace Dalvovo.Application.PI.TM.Mvc.ExerciseMap
{
    public class ExerciseMapInput : IInitializable, ITickable, IDisposable
    {
        private readonly IInputService _inputService;
        private readonly ExerciseMapController _controller;

        private Action<InputEventData> _mainClick;
        private Action<InputEventData> _secondaryClick;
        private Action<InputEventData> _releaseClick;
        private Action<InputEventData> _wheelClick;

        public ExerciseMapInput(IInputService inputService, ExerciseMapController controller)
        {
            _inputService = inputService;
            _controller = controller;
        }

        public void Initialize()
        {
            // Both orders are handled: a service that is already ready is set up now, and
            // otherwise setup runs from the ready event.
            if (_inputService.IsServiceReady)
            {
                OnInputServiceReady(_inputService);
            }
            else
            {
                _inputService.OnServiceReady += OnInputServiceReady;
            }
        }

        private void OnInputServiceReady(IService service)
        {
            // Setup unsubscribes itself first, so it runs only once even if the service raises the
            // ready event again.
            _inputService.OnServiceReady -= OnInputServiceReady;

            _mainClick = data =>
            {
                _controller.HandleMainClick(MouseScreenPosition());
            };

            _secondaryClick = data =>
            {
                _controller.HandleSecondaryClick(MouseScreenPosition());
            };

            _releaseClick = data =>
            {
                _controller.HandleReleaseClick(MouseScreenPosition());
            };

            _wheelClick = data => 
            {
                // The wheel handler does not use the event data. It reads the zoom axis value from
                // the service at the moment it fires.
                _controller.HandleMouseWheel(_inputService.GetAxis(RewiredActions.TrainingManager.Zoom), MouseScreenPosition());
            };

            // The select action gets both a pressed and a released subscription. The press starts
            // a gesture in the controller and the release ends it, with Tick's drag reports in
            // between.
            _inputService.SubscribeButtonPressed(_mainClick, RewiredActions.TrainingManager.SelectElement);
            _inputService.SubscribeButtonPressed(_secondaryClick, RewiredActions.TrainingManager.AddElement);
            _inputService.SubscribeAxis(_wheelClick, RewiredActions.TrainingManager.Zoom); // Zoom management
            _inputService.SubscribeButtonReleased(_releaseClick, RewiredActions.TrainingManager.SelectElement);
        }

        private Vector3 MouseScreenPosition()
        {
            // Every handler takes the position from Rewired's mouse at call time, not from the
            // InputEventData it receives.
            return Rewired.ReInput.controllers.Mouse.screenPosition;
        }

        public void Dispose()
        {
            // These are the delegates subscribed at setup. If the service never became ready, they
            // are still null, and the wait for the ready event ends.
            if (_inputService != null)
            {
                _inputService.OnServiceReady -= OnInputServiceReady;
                _inputService.UnsubscribeButtonPressed(_mainClick, RewiredActions.TrainingManager.SelectElement);
                _inputService.UnsubscribeButtonPressed(_secondaryClick, RewiredActions.TrainingManager.AddElement);
                _inputService.UnsubscribeAxis(_wheelClick, RewiredActions.TrainingManager.Zoom);
                _inputService.UnsubscribeButtonReleased(_releaseClick, RewiredActions.TrainingManager.SelectElement);
            }
        }

        public void Tick()
        {
            // Each frame, if the service reports a timed press of the select action (0.2f is
            // passed as the time), the controller receives a drag at the current cursor position.
            if (_inputService.GetButtonTimedPress(RewiredActions.TrainingManager.SelectElement, 0.2f))
            {
                _controller.HandleDrag(MouseScreenPosition());
            }
        }
    }
}
