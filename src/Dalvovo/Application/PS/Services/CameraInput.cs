/*
 * Connects camera input actions to the camera service once the input service is ready. One action
 * sends the camera to driving pivot 0, eight send it to external pivots 1 to 8, and seven step
 * gain, brightness or zoom, or toggle color inversion. Initialize either subscribes at once or
 * waits for OnServiceReady. On both paths OnInputServiceReady builds each handler, stores it in a
 * field and subscribes it under its action id. Dispose hands the same stored delegates back to
 * unsubscribe them, so a handler must be stored before it is subscribed if it is to be removable.
 */
using Dalvovo.Application.Services;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Services
{
    public class CameraInput : IInitializable, System.IDisposable
    {
        private readonly IInputService _inputService;
        private readonly ICameraService _cameraService;
        /// <summary>
        /// Handlers are held in fields rather than written inline so Dispose can pass the exact
        /// delegate instances to UnsubscribeButtonPressed; a new lambda written there would be a
        /// different instance.
        /// </summary>
        private System.Action<InputEventData> _driving;
        private System.Action<InputEventData> _external1;
        private System.Action<InputEventData> _external2;
        private System.Action<InputEventData> _external3;
        private System.Action<InputEventData> _external4;
        private System.Action<InputEventData> _external5;
        private System.Action<InputEventData> _external6;
        private System.Action<InputEventData> _external7;
        private System.Action<InputEventData> _external8;
        private System.Action<InputEventData> _gainUp;
        private System.Action<InputEventData> _gainDown;
        private System.Action<InputEventData> _offsetUp;
        private System.Action<InputEventData> _offsetDown;
        private System.Action<InputEventData> _zoomUp;
        private System.Action<InputEventData> _zoomDown;
        private System.Action<InputEventData> _changePolarity;

        public CameraInput(IInputService inputService, ICameraService cameraService)
        {
            _inputService = inputService;
            _cameraService = cameraService;
        }

        /// <summary>
        /// Runs when the container starts this entry point. If the input service is already ready,
        /// the subscriptions happen now; otherwise they are deferred until the service raises its
        /// ready event.
        /// </summary>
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
            // Detaches itself first so a second ready event cannot subscribe every handler twice.
            // On the immediate path from Initialize the handler was never attached, and removing
            // an absent handler does nothing.
            _inputService.OnServiceReady -= OnInputServiceReady;

            // Each handler ignores the event data. The driving action always selects index 0 of
            // the driving pivot list. The external actions select indices 1 to 8 of the external
            // list, so index 0 of that list is never chosen from here, and key 8 needs a list of
            // at least nine entries or the list indexer in CameraPivotManager throws.
            _driving = data => _cameraService.ChangePivot(ICameraService.CameraPivotType.DRIVING, 0);
            _external1 = data => _cameraService.ChangePivot(ICameraService.CameraPivotType.EXTERNAL, 1);
            _external2 = data => _cameraService.ChangePivot(ICameraService.CameraPivotType.EXTERNAL, 2);
            _external3 = data => _cameraService.ChangePivot(ICameraService.CameraPivotType.EXTERNAL, 3);
            _external4 = data => _cameraService.ChangePivot(ICameraService.CameraPivotType.EXTERNAL, 4);
            _external5 = data => _cameraService.ChangePivot(ICameraService.CameraPivotType.EXTERNAL, 5);
            _external6 = data => _cameraService.ChangePivot(ICameraService.CameraPivotType.EXTERNAL, 6);
            _external7 = data => _cameraService.ChangePivot(ICameraService.CameraPivotType.EXTERNAL, 7);
            _external8 = data => _cameraService.ChangePivot(ICameraService.CameraPivotType.EXTERNAL, 8);

            _inputService.SubscribeButtonPressed(_driving, (int)ActionEnum.CHANGECAMERAPIVOTTODRIVING);

            _inputService.SubscribeButtonPressed(_external1, (int)ActionEnum.CHANGECAMERAPIVOTOUT1);
            _inputService.SubscribeButtonPressed(_external2, (int)ActionEnum.CHANGECAMERAPIVOTOUT2);
            _inputService.SubscribeButtonPressed(_external3, (int)ActionEnum.CHANGECAMERAPIVOTOUT3);
            _inputService.SubscribeButtonPressed(_external4, (int)ActionEnum.CHANGECAMERAPIVOTOUT4);
            _inputService.SubscribeButtonPressed(_external5, (int)ActionEnum.CHANGECAMERAPIVOTOUT5);
            _inputService.SubscribeButtonPressed(_external6, (int)ActionEnum.CHANGECAMERAPIVOTOUT6);
            _inputService.SubscribeButtonPressed(_external7, (int)ActionEnum.CHANGECAMERAPIVOTOUT7);
            _inputService.SubscribeButtonPressed(_external8, (int)ActionEnum.CHANGECAMERAPIVOTOUT8);

            // Called only from this ready callback, so the post-process handlers exist exactly
            // when the pivot handlers do.
            InitializePostProcess();
        }

        private void InitializePostProcess()
        {
            // Only the sign of the value matters, because LogicCamera.AdjustCameraParameter moves
            // by one configured step, up for 1 and down for -1. The bool from ChangePostProcess,
            // which is false for an unsupported parameter, is discarded here.
            _gainUp = data => _cameraService.ChangePostProcess(CameraParametersEnum.GAIN, 1f);
            _gainDown = data => _cameraService.ChangePostProcess(CameraParametersEnum.GAIN, -1f);
            _offsetUp = data => _cameraService.ChangePostProcess(CameraParametersEnum.BRIGHTNESS, 1f);
            _offsetDown = data => _cameraService.ChangePostProcess(CameraParametersEnum.BRIGHTNESS, -1f);
            _zoomUp = data => _cameraService.ChangePostProcess(CameraParametersEnum.ZOOM, 1f);
            _zoomDown = data => _cameraService.ChangePostProcess(CameraParametersEnum.ZOOM, -1f);
            // The 0 is ignored: UpdateParameter toggles polarity for COLOR_INVERT whatever value
            // it receives.
            _changePolarity = data => _cameraService.ChangePostProcess(CameraParametersEnum.COLOR_INVERT, 0f);

            // Each action id gets one handler, and Dispose must use the same ids for each
            // unsubscription to find its handler.
            _inputService.SubscribeButtonPressed(_gainUp, (int)ActionEnum.CAMERAGAINUP);
            _inputService.SubscribeButtonPressed(_gainDown, (int)ActionEnum.CAMERAGAINDOWN);
            _inputService.SubscribeButtonPressed(_offsetUp, (int)ActionEnum.CAMERAOFFSETUP);
            _inputService.SubscribeButtonPressed(_offsetDown, (int)ActionEnum.CAMERAOFFSETDOWN);
            _inputService.SubscribeButtonPressed(_zoomUp, (int)ActionEnum.CAMERAZOOMUP);
            _inputService.SubscribeButtonPressed(_zoomDown, (int)ActionEnum.CAMERAZOOMDOWN);
            _inputService.SubscribeButtonPressed(_changePolarity, (int)ActionEnum.CAMERACHANGEPOLARITY);
        }

        /// <summary>
        /// Removes every subscription made in OnInputServiceReady, and the wait for the ready
        /// event. If the service never became ready, the fields are still null when these calls
        /// run.
        /// </summary>
        public void Dispose()
        {
            // Covers disposal before the service became ready, while this handler is still
            // attached to the ready event.
            _inputService.OnServiceReady -= OnInputServiceReady;
            _inputService.UnsubscribeButtonPressed(_driving, (int)ActionEnum.CHANGECAMERAPIVOTTODRIVING);

            _inputService.UnsubscribeButtonPressed(_external1, (int)ActionEnum.CHANGECAMERAPIVOTOUT1);
            _inputService.UnsubscribeButtonPressed(_external2, (int)ActionEnum.CHANGECAMERAPIVOTOUT2);
            _inputService.UnsubscribeButtonPressed(_external3, (int)ActionEnum.CHANGECAMERAPIVOTOUT3);
            _inputService.UnsubscribeButtonPressed(_external4, (int)ActionEnum.CHANGECAMERAPIVOTOUT4);
            _inputService.UnsubscribeButtonPressed(_external5, (int)ActionEnum.CHANGECAMERAPIVOTOUT5);
            _inputService.UnsubscribeButtonPressed(_external6, (int)ActionEnum.CHANGECAMERAPIVOTOUT6);
            _inputService.UnsubscribeButtonPressed(_external7, (int)ActionEnum.CHANGECAMERAPIVOTOUT7);
            _inputService.UnsubscribeButtonPressed(_external8, (int)ActionEnum.CHANGECAMERAPIVOTOUT8);

            _inputService.UnsubscribeButtonPressed(_gainUp, (int)ActionEnum.CAMERAGAINUP);
            _inputService.UnsubscribeButtonPressed(_gainDown, (int)ActionEnum.CAMERAGAINDOWN);
            _inputService.UnsubscribeButtonPressed(_offsetUp, (int)ActionEnum.CAMERAOFFSETUP);
            _inputService.UnsubscribeButtonPressed(_offsetDown, (int)ActionEnum.CAMERAOFFSETDOWN);
            _inputService.UnsubscribeButtonPressed(_zoomUp, (int)ActionEnum.CAMERAZOOMUP);
            _inputService.UnsubscribeButtonPressed(_zoomDown, (int)ActionEnum.CAMERAZOOMDOWN);
            _inputService.UnsubscribeButtonPressed(_changePolarity, (int)ActionEnum.CAMERACHANGEPOLARITY);
        }

    }
}
