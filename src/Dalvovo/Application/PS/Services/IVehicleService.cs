/*
 * Simulation service that exposes an IVehicle and an ISpawnerManager.
 */
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
  public interface IVehicleService : ISimulationService
  {
    IVehicle Vehicle { get; }
    ISpawnerManager SpawnerManager { get; }
  }
}
