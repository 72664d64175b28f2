/*
 * Names the camera parameters that ICameraService.ChangePostProcess takes together with a float
 * value.
 */
namespace Dalvovo.Application.PS.Services
{
    public enum CameraParametersEnum
    {
        ZOOM,
        BRIGHTNESS,
        GAIN,
        COLOR_INVERT
    }
}
