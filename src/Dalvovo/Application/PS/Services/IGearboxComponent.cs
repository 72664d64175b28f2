/*
 * Exposes the gearbox input value and the automatic gear, and sets the automatic input.
 */
using VehiclePhysics.Gearbox;

namespace Dalvovo.Application.PS.Services
{
  public interface IGearboxComponent
  {
    int InputValue { get; }

    AutomaticGear GetAutomaticGear();

    void SetAutomaticInput(int v);
  }
}
