/*
 * Read-only view of a logic camera's current parameter values, step sizes and supported
 * parameters, as exposed by LogicCamera.LogicCameraParameters.
 */
using System.Collections.Generic;

namespace Dalvovo.Application.PS.Services
{
    public interface ILogicCameraParameters
    {
        int Id { get; }
        HashSet<CameraParametersEnum> SupportedCameraParameters { get; }
        float Offset { get; }
        float Gain { get; }
        float OffsetStep { get; }
        float GainStep { get; }
        double HorizontalFov { get; }
        double VerticalFov { get; }
        float Zoom { get; }
        float ZoomStep { get; }
        float PositionX { get; }
        float PositionY { get; }
        float PositionZ { get; }
        float Azimuth { get; }
        float Elevation { get; }
        float CrossElevation { get; }
        int Polarity { get; }
        bool Thermal { get; }
        int ThermalMonochrome { get; }
        bool IsPolarityOn();
        bool IsParameterSupported(CameraParametersEnum parameter);
        /// <summary>
        /// These default members derive each support flag from IsParameterSupported. Offset
        /// corresponds to BRIGHTNESS and polarity to COLOR_INVERT, which matches how LogicCamera
        /// routes those parameters.
        /// </summary>
        public bool OffsetSupported => IsParameterSupported(CameraParametersEnum.BRIGHTNESS);
        public bool ZoomSupported => IsParameterSupported(CameraParametersEnum.ZOOM);
        public bool GainSupported => IsParameterSupported(CameraParametersEnum.GAIN);
        public bool PolaritySupported => IsParameterSupported(CameraParametersEnum.COLOR_INVERT);
    }
}
