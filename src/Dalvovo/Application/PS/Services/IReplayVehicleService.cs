/*
 * Extends IVehicleService with set-only references to the root vehicle and the graphic vehicle.
 */
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
  public interface IReplayVehicleService : IVehicleService
  {
    ConfigurableVehicle RootVehicle { set; }
    VehicleGraphics GraphicVehicle { set; }
  }
}
