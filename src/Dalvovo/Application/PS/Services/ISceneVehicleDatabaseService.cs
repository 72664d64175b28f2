/*
 * Returns the list of VehicleComponent entries for a given UserVehicles value.
 */
using Dalvovo.Application.Services;
using System.Collections.Generic;

namespace Dalvovo.Application.PS.Services
{
  public interface ISceneVehicleDatabaseService : ISimulationService
  {
    List<VehicleComponent> GetComponentsUserVehicle(UserVehicles userVehicles);
  }
}
