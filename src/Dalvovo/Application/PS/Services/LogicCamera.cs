/*
 * Builds and drives a multi-screen camera rig. Create runs a fixed sequence: it resolves the
 * screen layout, clones one camera per screen under this object, gives each camera its angles and
 * viewport slice, clones the post-process volume, and builds the parameter object that Update
 * refreshes every frame. UpdateParameter then steps gain, brightness or zoom, or toggles polarity,
 * and applies the result to the cloned volume profile or to every camera's field of view.
 */
using Enviro;
using contents.shaders.PostProcess;
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.Services;
using Dalvovo.Utils;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using VContainer;
using Volume = UnityEngine.Rendering.Volume;

namespace Dalvovo.Application.PS.Services
{
    public class LogicCamera : MonoBehaviour, ILogicCamera
    {
        private IDatabusWriter _databusWriter;
        private ISessionManager _sessionManager;
        private IVehicleDatabaseService _vehicleDatabaseService;
        private CameraTemplateWrapper _cameraTemplate;

        [SerializeField, System.Obsolete("Debe ir por producto")]
        private List<LogicCameraSettings> _logicCameraSettingsDatabase;
        [SerializeField, System.Obsolete("Debe ir por producto")]
        private VolumeProfile _volume;
        [SerializeField] private GameObject _cameraVolumePrefab;

        /// <summary>
        /// Instance of the volume prefab. Its profile is a clone, so post-process edits leave the
        /// serialized _volume asset unchanged.
        /// </summary>
        private Volume _cameraVolume;
        public VolumeProfile VolumeProfile => _volume;

        public List<SimulationCamera> SimulationCameras { get; private set; }
        private int ScreensCount { get; set; }
        private string CameraConfig { get; set; }
        private ScreensConfiguration ScreensConfiguration { get; set; }

        private const float _ZOOM_RANGE = 0.5f;
        private const float _MAINRIGHTSHIFTX = 2;

        private float _logicCameraMinHFov;
        private float _logicCameraMaxHFov;

        private LogicCameraParameters _logicCameraParameters;
        public ILogicCameraParameters LogicCameraParameters => _logicCameraParameters;

        [Inject]
        private void Resolve(ISessionManager sessionManager, CameraTemplateWrapper cameraTemplate, IVehicleDatabaseService vehicleDatabaseService, IDatabusWriter databusWriter)
        {
            _databusWriter = databusWriter;
            _sessionManager = sessionManager;
            _cameraTemplate = cameraTemplate;
            _vehicleDatabaseService = vehicleDatabaseService;
        }

        /// <summary>
        /// Order matters. The cameras need ScreensConfiguration from the first step, the per-screen
        /// setup needs the camera list, and Initialize needs the cloned volume. Update reads the
        /// parameter object built last, and LogicCameraFactory calls this method right after
        /// instantiation.
        /// </summary>
        public void Create()
        {
            LoadLogicCameraSettings();
            CreateSimulationCameras();
            SetupCamerasFromConfiguration();
            CreateVolume();
            Initialize();
        }

        /// <summary>
        /// Resolves the layout through a chain of fallbacks. The screen count comes from the
        /// hardware settings or defaults to 1, the config name comes from the camera settings or a
        /// fixed default name, and then the vehicle database is asked for the layout stored for
        /// that vehicle and screen count.
        /// </summary>
        private void LoadLogicCameraSettings() {
            ScreensCount = _sessionManager.SimulatorInfo.HardwardSettings != null 
                                ? _sessionManager.SimulatorInfo.HardwardSettings.ScreensCount
                                : 1;
            CameraConfig = _sessionManager.SimulatorInfo.CameraSettings != null 
                                ? _sessionManager.SimulatorInfo.CameraSettings.CameraConfig
                                : "Mono_OneScreen_LogicCameraSettings";
            ScreensConfiguration = _vehicleDatabaseService.GetScreensConfiguration( ScreensCount, _sessionManager.SimulatorInfo.Vehicle);
            
            // Without a vehicle-specific layout, the first serialized entry whose asset name
            // equals CameraConfig is used; if no entry matches, ScreensConfiguration stays null.
            if(ScreensConfiguration == null){
                ScreensConfiguration = _logicCameraSettingsDatabase.FirstOrDefault(s => s.name == CameraConfig)
                                ?.ScreensConfiguration;
            }
        }

        private void CreateSimulationCameras()
        {
            SimulationCameras = new List<SimulationCamera>();
            // The zoom limits depend only on the layout, so they are fixed here before any zoom
            // step can happen.
            SetupFovLimits();

            foreach (var config in ScreensConfiguration.screenConfigurations)
            {
                // Each clone is a child of this object, so moving the logic camera to a new pivot
                // carries every screen camera with it.
                var cameraGo = Instantiate(_cameraTemplate.gameObject, transform);

                var cam = cameraGo.GetComponent<Camera>();
                var simCam = new SimulationCamera(cam, config);
                SimulationCameras.Add(simCam);

                // The Main screen's camera gets the MainCamera tag, which Unity's Camera.main
                // looks up, and becomes Enviro's primary camera; every other screen is registered
                // with Enviro as an additional camera.
                if (config.ScreenPos == ScreenPosition.Main)
                {
                    cam.tag = "MainCamera";
                    EnviroManager.instance.Camera = cam;
                }
                else
                {
                    EnviroManager.instance.AddAdditionalCamera(cam, false);
                }
            }

            // An empty camera list is only logged, together with the screen count and config name
            // that produced it.
            if (SimulationCameras.Count == 0)
            {
                Debug.LogError($"[{this}] There are no defined simulation cameras for this configuration. ScreensCount: {ScreensCount} CameraConfig: {CameraConfig}");
            }
        }

        /// <summary>
        /// Splits the logic camera's horizontal FOV across the cameras in list order. With
        /// LogicCameraHFOV 180 and the cameras Left, Main and Right, each gets 60 degrees, the
        /// first SetupCamera argument is -60, 0 and 60, and each viewport is 1/3 wide starting at
        /// id/3.
        /// </summary>
        private void SetupCamerasFromConfiguration()
        {
            // When a MainRight screen is present, that screen and the Right screen take the
            // override branches, and one camera is left out of the FOV divisor: 180 degrees over
            // four cameras still gives 60 each.
            bool useCustomOverride = ScreensConfiguration.screenConfigurations.Any(config => config.ScreenPos == ScreenPosition.MainRight);

            var individualHFOV = useCustomOverride ? ScreensConfiguration.LogicCameraHFOV / (SimulationCameras.Count - 1) : ScreensConfiguration.LogicCameraHFOV / SimulationCameras.Count;

            var adjustedHFOV = individualHFOV;

            var normalizedPhysicalRectWidth = 1f / SimulationCameras.Count;
            var aspectRatio = ScreensConfiguration.Resolution.x / ScreensConfiguration.Resolution.y;
            int id = 0;
            foreach (var camera in SimulationCameras)
            {
                switch (camera.ScreenConfiguration.ScreenPos)
                {
                    case ScreenPosition.Left:
                        camera.SetupCamera(-individualHFOV, individualHFOV, false, 0, 
                                           new Rect(normalizedPhysicalRectWidth * id, 0, normalizedPhysicalRectWidth, 1), 
                                           ScreensConfiguration.Near, ScreensConfiguration.Far, aspectRatio);
                        break; 
                    case ScreenPosition.Main:
                        camera.SetupCamera(0, individualHFOV, false, 0, 
                                           new Rect(normalizedPhysicalRectWidth * id, 0, normalizedPhysicalRectWidth, 1), 
                                           ScreensConfiguration.Near, ScreensConfiguration.Far, aspectRatio);
                        break;
                    case ScreenPosition.MainRight:
                        // The near plane cancels out of these lines. newHFOV = atan(2·tan(h/2)),
                        // leftFOV = h/2 and adjustedHFOV = atan(3·tan(h/2)) − h/2. With h = 60
                        // this gives newHFOV ≈ 49.1, leftFOV = 30 and adjustedHFOV = 30.
                        var newHFOV = Mathf.Atan(Mathf.Tan(individualHFOV * Mathf.Deg2Rad * 0.5f) * 2) * Mathf.Rad2Deg;
                        var bounds = Mathf.Tan(newHFOV * Mathf.Deg2Rad) * camera.Cam.nearClipPlane;
                        var cameraBounds = Mathf.Tan(individualHFOV * 0.5f * Mathf.Deg2Rad) * camera.Cam.nearClipPlane;
                        var leftFOV = Mathf.Atan((bounds - cameraBounds) / camera.Cam.nearClipPlane) * Mathf.Rad2Deg;
                        adjustedHFOV = Mathf.Atan((bounds + cameraBounds) / camera.Cam.nearClipPlane) * Mathf.Rad2Deg - leftFOV;
                        camera.SetupCamera(0, individualHFOV, true, newHFOV, 
                                           new Rect(normalizedPhysicalRectWidth * id, 0, normalizedPhysicalRectWidth, 1), 
                                           ScreensConfiguration.Near, ScreensConfiguration.Far, aspectRatio);
                        break;
                        
                    case ScreenPosition.Right:
                        if (!useCustomOverride)
                        {
                            camera.SetupCamera(individualHFOV, individualHFOV, false, 0, 
                                               new Rect(normalizedPhysicalRectWidth * id, 0, normalizedPhysicalRectWidth, 1), 
                                               ScreensConfiguration.Near, ScreensConfiguration.Far, aspectRatio);
                        }
                        else
                        {
                            // adjustedHFOV is set in the MainRight case, so MainRight must come
                            // before Right in the list; otherwise it still equals individualHFOV.
                            // With h = 60 after MainRight, angleStart = 30 + 30 = 60, and the
                            // pivot angle is half the override HFov.
                            var angleStart = individualHFOV * 0.5f + adjustedHFOV;
                            var anglePivot = camera.ScreenConfiguration.OverrideConfig.HFov * 0.5f;
                            camera.SetupCamera(angleStart, camera.ScreenConfiguration.OverrideConfig.HFov, true, anglePivot, 
                                               new Rect(normalizedPhysicalRectWidth * id, 0, normalizedPhysicalRectWidth, 1), 
                                               ScreensConfiguration.Near, ScreensConfiguration.Far, aspectRatio);
                        }
                        break;
                    default:
                        break;
                }

                // Only the Main screen's camera receives an AudioListener.
                if (camera.ScreenConfiguration.ScreenPos.Equals(ScreenPosition.Main))
                {
                    camera.Cam.gameObject.AddComponent<AudioListener>();
                }
                ++id;

            }
        }

        /// <summary>
        /// With _ZOOM_RANGE at 0.5 and LogicCameraHFOV at 120, the zoom limits are 60 and 180
        /// degrees.
        /// </summary>
        private void SetupFovLimits()
        {
            _logicCameraMinHFov = ScreensConfiguration.LogicCameraHFOV * (1 - _ZOOM_RANGE);
            _logicCameraMaxHFov = ScreensConfiguration.LogicCameraHFOV * (1 + _ZOOM_RANGE);
        }

        private void  CreateVolume()
        {
            _cameraVolume = Instantiate(_cameraVolumePrefab, transform.parent).GetComponent<Volume>();
            // Instantiating the profile gives this camera its own copy, so contrast, exposure and
            // polarity changes stay out of the shared asset.
            _cameraVolume.profile = Instantiate(_volume);
        }

        private void Initialize()
        {
            // Must follow CreateVolume because the parameter object receives _cameraVolume. A
            // databus writer built for this camera is then registered.
            _logicCameraParameters = new LogicCameraParameters(transform, _sessionManager.SimulatorInfo.CameraParameters, _cameraVolume);
            _databusWriter.AddWriter(ComponentWriter<ILogicCamera, LogicCameraWriter>.Create(this));
        }

        private void Update()
        {
            _logicCameraParameters.UpdateParameters(transform);
        }

        internal void Shutdown()
        {
            SimulationCameras.Clear();
            SimulationCameras = null;
        }

        /// <summary>
        /// Resets every camera to the configured HFOV and copies each camera's FOV values into the
        /// parameter object. The per-screen share divides by ScreensCount, not by the length of the
        /// camera list.
        /// </summary>
        public void SetInitialHFov(float fov)
        {
            var hFov = ScreensConfiguration.LogicCameraHFOV;
            var individualFOV = hFov / ScreensCount;

            var id = 0;

            foreach (var camera in SimulationCameras)
            {
                camera.UpdateFovAndRotation(id, hFov, individualFOV);
                _logicCameraParameters.UpdateFOVParameters(camera);
                ++id;
            }
        }

        /// <summary>
        /// Reached through CameraService.ChangePostProcess after its support check. Each branch
        /// stores the new value and then applies it; the apply step checks support again and skips
        /// when the profile lacks the needed override.
        /// </summary>
        public void UpdateParameter(CameraParametersEnum parameter, float value)
        {
            switch (parameter)
            {
                case CameraParametersEnum.COLOR_INVERT:
                    // The value argument is ignored: any polarity other than 1 becomes 1, and 1
                    // becomes 0.
                    _logicCameraParameters.Polarity = _logicCameraParameters.Polarity == 1 ? 0 : 1;
                    UpdateColorInvert();
                    break;
                case CameraParametersEnum.GAIN:
                    _logicCameraParameters.Gain = AdjustCameraParameter(_logicCameraParameters.Gain, _logicCameraParameters.GainStep, 0, 1, value);
                    UpdateGain();
                    break;
                case CameraParametersEnum.ZOOM:
                    _logicCameraParameters.Zoom = AdjustCameraParameter(_logicCameraParameters.Zoom, _logicCameraParameters.ZoomStep, 0, 1, value);
                    UpdateZoom();
                    break;
                case CameraParametersEnum.BRIGHTNESS:
                    _logicCameraParameters.Offset = AdjustCameraParameter(_logicCameraParameters.Offset, _logicCameraParameters.OffsetStep, 0, 1, value);
                    UpdateBrightness();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves one step in the direction of sign, rounds to one decimal and clamps. Mathf.Sign
        /// returns 1 for 0, so a zero sign steps up. Example: 0.9 with step 0.2 gives 1.1, which is
        /// clamped to 1. A step below 0.05 cannot move a value, since 0.5 + 0.04 rounds back to
        /// 0.5.
        /// </summary>
        private float AdjustCameraParameter(float parameter, float step, float min, float max, float sign)
        {
            return Mathf.Clamp(Mathf.Round((parameter + Mathf.Sign(sign) * step) * 10) / 10, min, max);
        }

        private void UpdateGain()
        {
            // Passes Gain, its 0–1 range and the contrast parameter's own min and max to
            // MathUtils.Normalize.
            if (_logicCameraParameters.IsParameterSupported(CameraParametersEnum.GAIN) && _cameraVolume.profile.TryGet<ColorAdjustments>(out ColorAdjustments colorAdjustment))
            {
                colorAdjustment.contrast.value = MathUtils.Normalize(_logicCameraParameters.Gain, 0, 1, colorAdjustment.contrast.min, colorAdjustment.contrast.max);
            }
        }

        private void UpdateBrightness()
        {
            if (_logicCameraParameters.IsParameterSupported(CameraParametersEnum.BRIGHTNESS) && _cameraVolume.profile.TryGet<ColorAdjustments>(out ColorAdjustments colorAdjustment))
            {
                // Here the post exposure target range is fixed at -5 to 5 instead of being taken
                // from the parameter's limits, as the gain path does.
                colorAdjustment.postExposure.value = MathUtils.Normalize(_logicCameraParameters.Offset, 0, 1, -5, 5);
            }
        }

        /// <summary>
        /// Example with limits of 60 and 180 and three screens: Zoom 0.5 gives 120 degrees in total
        /// and 40 per screen, and Zoom 0 gives the narrowest view, 60 degrees.
        /// </summary>
        private void UpdateZoom()
        {
            if (!_logicCameraParameters.IsParameterSupported(CameraParametersEnum.ZOOM)) { return; }
            var newFov = Mathf.Lerp(_logicCameraMinHFov, _logicCameraMaxHFov, _logicCameraParameters.Zoom);
            var individualFOV = newFov / ScreensCount;

            var id = 0;

            foreach (var camera in SimulationCameras)
            {
                camera.UpdateFovAndRotation(id, newFov, individualFOV);
                _logicCameraParameters.UpdateFOVParameters(camera);
                ++id;
            }
        }

        private void UpdateColorInvert()
        {
            // Needs a CameraPolarityVolume override in the profile; without one, only the stored
            // Polarity changes.
            if (_logicCameraParameters.IsParameterSupported(CameraParametersEnum.COLOR_INVERT) && _cameraVolume.profile.TryGet<CameraPolarityVolume>(out CameraPolarityVolume polarity))
            {
                polarity.invertColors.value = _logicCameraParameters.Polarity;
            }
        }
    }
} 
