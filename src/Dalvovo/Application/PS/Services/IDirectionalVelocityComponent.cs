/*
 * Reports east, north and down frame velocities and the heading, each as a double.
 */
namespace Dalvovo.Application.PS.Services
{
  public interface IDirectionalVelocityComponent
  {
    double EastFrameVelocity { get; }
    double NorthFrameVelocity { get; }
    double DownFrameVelocity { get; }
    double HeadingPosition { get; }
  }
}
