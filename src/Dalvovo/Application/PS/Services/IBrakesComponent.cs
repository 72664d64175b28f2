/*
 * Sets the brake as a float and the handbrake as a bool, but reads both back as floats.
 */
namespace Dalvovo.Application.PS.Services
{
  public interface IBrakesComponent
  {
    void SetBrakesInput(float v);

    void SetHandbrakeInput(bool v);

    float GetBrake();

    float GetHandbrake();

  }

}
