/*
 * Sends and answers camera discovery messages through NetworkMessenger, using CameraBroadcast
 * requests and CameraResponse replies. When building a reply, CreateResponse takes a snapshot of
 * the injected camera service's logic camera parameters. When a reply arrives, ProcessResponse
 * stamps the arrival time and raises OnCameraResponse. Incoming broadcasts trigger no work in this
 * class. Resolve must run before CreateResponse, because CreateResponse reads _cameraService.
 */
using System.Net;
using Dalvovo.Application.PS.Services;
using Unity.Netcode;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PS.Managers
{
    public class CameraDiscovery : NetworkMessenger<CameraBroadcast, CameraResponse>
    {
        public delegate void CameraResponseDiscover(CameraResponse cameraResponse);
        /// <summary>
        /// Raised once per processed response, with the response already stamped; if there are no
        /// subscribers, nothing here handles it.
        /// </summary>
        public event CameraResponseDiscover OnCameraResponse;

        private ICameraService _cameraService;

        /// <summary>
        /// VContainer calls this after construction through method injection and supplies the
        /// camera service.
        /// </summary>
        [Inject]
        public void Resolve(ICameraService cameraService)
        {
            _cameraService = cameraService;
        }

        protected override void ProcessResponse(IPEndPoint sender, CameraResponse response)
        {
            // Time.time is truncated to whole seconds through a ushort, so 12.7 s becomes 12. This
            // local arrival time replaces any value the sender put there.
            response.LastTimeStamp = (ushort)Time.time;
            OnCameraResponse?.Invoke(response);
        }

        protected override void BroadcastReceived(IPEndPoint sender, CameraBroadcast broadcast)
        {
        }

        protected override CameraResponse CreateResponse()
        {
            // Before the service is ready, the reply is a default response: all flags false, all
            // numbers zero and client id 0.
            if (!_cameraService.IsServiceReady)
            {
                return new CameraResponse();
            }

            // Each camera value is read from the logic camera's current parameters when the reply
            // is built, alongside this node's Netcode local client id.
            return new CameraResponse
            {
                LocalClientId = NetworkManager.LocalClientId,
                PolaritySupported = _cameraService.LogicCamera.LogicCameraParameters.PolaritySupported,
                ZoomSupported = _cameraService.LogicCamera.LogicCameraParameters.ZoomSupported,
                GainSupported = _cameraService.LogicCamera.LogicCameraParameters.GainSupported,
                OffsetSupported = _cameraService.LogicCamera.LogicCameraParameters.OffsetSupported,
                Offset = _cameraService.LogicCamera.LogicCameraParameters.Offset,
                Gain = _cameraService.LogicCamera.LogicCameraParameters.Gain,
                OffsetStep = _cameraService.LogicCamera.LogicCameraParameters.OffsetStep,
                GainStep = _cameraService.LogicCamera.LogicCameraParameters.GainStep,
                HorizontalFov = _cameraService.LogicCamera.LogicCameraParameters.HorizontalFov,
                VerticalFov = _cameraService.LogicCamera.LogicCameraParameters.VerticalFov,
                Zoom = _cameraService.LogicCamera.LogicCameraParameters.Zoom,
                ZoomStep = _cameraService.LogicCamera.LogicCameraParameters.ZoomStep,
                PositionX = _cameraService.LogicCamera.LogicCameraParameters.PositionX,
                PositionY = _cameraService.LogicCamera.LogicCameraParameters.PositionY,
                PositionZ = _cameraService.LogicCamera.LogicCameraParameters.PositionZ,
                Azimuth = _cameraService.LogicCamera.LogicCameraParameters.Azimuth,
                Elevation = _cameraService.LogicCamera.LogicCameraParameters.Elevation,
                CrossElevation = _cameraService.LogicCamera.LogicCameraParameters.CrossElevation,
                Polarity = _cameraService.LogicCamera.LogicCameraParameters.Polarity,
                Thermal = _cameraService.LogicCamera.LogicCameraParameters.Thermal,
                ThermalMonochrome = _cameraService.LogicCamera.LogicCameraParameters.ThermalMonochrome
            };
        }
    }
}
