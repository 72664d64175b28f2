/*
 * Reports turret angles; like IPanoramicCamera, SetRotation takes elevation first, then azimuth.
 */
namespace Dalvovo.Application.PS.Services
{
  public interface ITurret
  {
    float Azimuth { get; }
    float Elevation { get; }
    float CrossElevation { get; }

    void SetRotation(float elevation, float azimuth);
  }
}
