/*
 * Initializes with a dead zone, a bias and a scale flag, then sets and reads the steering input.
 */
namespace Dalvovo.Application.PS.Services
{
  public interface ISteeringwheelComponent
  {
    void Init(float deadZone, float bias, bool scale);
    void SetInput(float steerWheel);
    float GetSteeringwheel();
  }
}
