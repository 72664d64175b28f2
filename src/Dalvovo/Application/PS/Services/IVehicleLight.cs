/*
 * Sets the initial on or off state of each light type, then toggles single lights by type.
 */
using System.Collections.Generic;

namespace Dalvovo.Application.PS.Services
{
  public interface IVehicleLight
  {
   void InitializeLights(Dictionary<VehicleLightType, bool> initialStates);

   void ToggleLight(VehicleLightType type, bool enable);
  }
}
