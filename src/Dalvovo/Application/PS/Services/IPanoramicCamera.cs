/*
 * Reports azimuth, elevation and cross elevation; note that SetRotation takes elevation before
 * azimuth.
 */
namespace Dalvovo.Application.PS.Services
{
  public interface IPanoramicCamera
  {
    float Azimuth { get; }
    float Elevation { get; }
    float CrossElevation { get; }

    void SetRotation(float elevation, float azimuth);
  }
}
