/*
 * Builds the logic camera for the main vehicle and moves it between pivots. Initialize reads the
 * driving and external pivot descriptors from the vehicle's pieces, builds the pivot manager,
 * creates the camera under driving pivot 0 through the factory, and only then raises ready.
 * ChangePivot and ChangePostProcess depend on the state set up there, and Shutdown releases it.
 */
using Dalvovo.Application.Services;
using Dalvovo.Utils;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    public class CameraService : BaseMonoService, ICameraService
    {

        public ILogicCamera LogicCamera => _logicCamera;

        private LogicCameraFactory _logicCameraFactory;
        private IVehicleService _vehicleService;

        private LogicCamera _logicCamera;
        private CameraPivotManager _cameraPivotManager;

        [Inject]
        private void Resolve(LogicCameraFactory logicCameraFactory, IVehicleService vehicleService)
        {
            _logicCameraFactory = logicCameraFactory;
            _vehicleService = vehicleService;
        }

        public override void Initialize()
        {
            // Both descriptors are read from the main vehicle before anything else; the driving
            // one also supplies the camera's first parent.
            CameraPivotDescriptor drivingCameraPivotDescriptor = _vehicleService.Vehicle.MainVehicle.GetComponentByPiece<CameraPivotDescriptor>(PieceType.CAMERA_PIVOT);
            CameraPivotDescriptor externalCameraPivotDescriptor = _vehicleService.Vehicle.MainVehicle.GetComponentByPiece<CameraPivotDescriptor>(PieceType.EXTERNAL_CAMERA_PIVOTS);

            _cameraPivotManager = new CameraPivotManager(drivingCameraPivotDescriptor, externalCameraPivotDescriptor);

            _logicCamera = (LogicCamera)_logicCameraFactory.Create(_cameraPivotManager.GetPivot(ICameraService.CameraPivotType.DRIVING, 0).transform);

            RaiseServiceReady(this);
        }

        /// <summary>
        /// Returns false and changes nothing when the camera's parameter set does not support the
        /// parameter, so a caller can tell whether the input took effect.
        /// </summary>
        public bool ChangePostProcess(CameraParametersEnum parameter, float value)
        {
            if (_logicCamera.LogicCameraParameters.IsParameterSupported(parameter))
            {
                _logicCamera.UpdateParameter(parameter, value);
                return true;
            }

            return false;
        }

        public override void Shutdown()
        {
            _logicCamera.Shutdown();
            _logicCamera = null;
        }

        public void ChangePivot(ICameraService.CameraPivotType pivotType, int pivotId)
        {
            Pivot selectedPivot = _cameraPivotManager.GetPivot(pivotType, pivotId);

            // Reparenting moves the whole logic camera object to the chosen pivot, and with it the
            // simulation cameras cloned as its children.
            TransformUtils.SetParentAndResetTransform(_logicCamera.transform, selectedPivot.transform);

            Debug.Log($"[{this}] Pivot change to {pivotType} {pivotId} {selectedPivot.name}");
        }
    }
}
