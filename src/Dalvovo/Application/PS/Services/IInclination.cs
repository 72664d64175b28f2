/*
 * Reports pitch, roll and yaw, each as a double.
 */
namespace Dalvovo.Application.PS.Services
{
  public interface IInclination
  {
    double Pitch { get; }

    double Roll { get; }

    double Yaw { get; }
  }
}
