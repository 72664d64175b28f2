/*
 * Holds a camera's pose, field of view and image controls. The constructor reads position and
 * angles from a Transform, records the supported parameters, and, when a post-processing Volume is
 * given, seeds Gain, Offset and Polarity from its color adjustments and polarity override.
 * UpdateParameters and UpdateFOVParameters refresh pose and FOV afterwards; the step sizes, cross
 * elevation and thermal values are fixed.
 */
using System.Collections.Generic;
using contents.shaders.PostProcess;
using Dalvovo.Utils;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace Dalvovo.Application.PS.Services
{
    public class LogicCameraParameters : ILogicCameraParameters
    {
        public int Id { get; set; }

        public int Polarity
        {
            get;
            set;
        }


        public double HorizontalFov { get; set; }

        public double VerticalFov { get; set; }

        public float PositionX { get; private set; }

        public float PositionY { get; private set; }

        public float PositionZ { get; private set; }

        public float Azimuth { get; private set; }

        public float Elevation { get; private set; }
        
        /// <summary>
        /// Image controls start at 0.5, the middle of the 0 to 1 target range that the volume
        /// values are mapped into.
        /// </summary>
        public float Offset { get; set; } = .5f;
        public float Gain { get; set; } = .5f;
        public float Zoom { get; set; } = .5f;

        public float OffsetStep => 0.1f;
        public float GainStep => 0.1f;
        public float ZoomStep => 0.1f;

        public float CrossElevation => 0;
        public bool Thermal => false;
        public int ThermalMonochrome => 0;

        /// <summary>
        /// Filled only in the constructor; a duplicate entry in the array is kept once, and a null
        /// array leaves the set empty.
        /// </summary>
        public HashSet<CameraParametersEnum> SupportedCameraParameters { get; } = new ();
        
        public LogicCameraParameters(Transform transform, CameraParametersEnum[] cameraParameters, Volume cameraVolume)
        {
            // Pose is read first, so it is set even when the parameter array or the volume is
            // missing.
            UpdateParameters(transform);

            if (cameraParameters != null)
            {
                LoadSupportedParameters(cameraParameters);
            }

            if (cameraVolume != null)
            {
                LoadCameraVolumeParameters(cameraVolume);
            }
        }

        private void LoadSupportedParameters(CameraParametersEnum[] cameraParameters)
        {
            foreach (var cameraParameter in cameraParameters)
            {
                SupportedCameraParameters.Add(cameraParameter);
            }
        }
        
        private void LoadCameraVolumeParameters(Volume cameraVolume)
        {
            if (cameraVolume.profile.TryGet(out ColorAdjustments colorAdjustments))
            {
                // Contrast is mapped from its parameter's own min and max, exposure from a fixed
                // -5 to 5 range, both into 0 to 1.
                Gain = colorAdjustments.contrast.value.Normalize(colorAdjustments.contrast.min, colorAdjustments.contrast.max,
                    0f, 1f);
                
                Offset = colorAdjustments.postExposure.value.Normalize(-5f, 5f,
                    0f, 1f);
            }

            if (cameraVolume.profile.TryGet(out CameraPolarityVolume cameraPolarityVolume))
            {
                // Polarity takes the volume's invertColors value directly, so IsPolarityOn is true
                // only when that value is 1.
                Polarity = cameraPolarityVolume.invertColors.value;
            }
        }

        public void UpdateParameters(Transform transform)
        {
            PositionX = transform.position.x;
            PositionY = transform.position.y;
            PositionZ = transform.position.z;

            // Angles come from eulerAngles, so they lie in 0 to 360; a pitch of -10 degrees reads
            // as 350.
            Azimuth = transform.rotation.eulerAngles.y;
            Elevation = transform.rotation.eulerAngles.x;
        }

        internal void UpdateFOVParameters(SimulationCamera simulationCamera)
        {
            VerticalFov = simulationCamera.Cam.fieldOfView;
            // Horizontal FOV is derived from the vertical one and the aspect; e.g. 60 degrees
            // vertical at aspect 16/9 gives about 91.5 degrees.
            HorizontalFov = Camera.VerticalToHorizontalFieldOfView(simulationCamera.Cam.fieldOfView,
                simulationCamera.Cam.aspect);
        }

        public bool IsParameterSupported(CameraParametersEnum parameter)
        {
            return SupportedCameraParameters.Contains(parameter);
        }

        public bool IsPolarityOn()
        {
            // Any value other than 1, including 0 and negatives, counts as off.
            return Polarity == 1;
        }
    }
}
