/*
 * Looks up a user vehicle and its component ids, and returns a ScreensConfiguration for a screen
 * count and a vehicle string.
 */
using Dalvovo.Application.PS.Services;
using System.Collections.Generic;

namespace Dalvovo.Application.Services
{
  public interface IVehicleDatabaseService : IGlobalService
  {
    IUserVehicle GetVehicle(UserVehicles userVehicles);
    List<VehicleComponents> GetComponentsUserVehicleIds(UserVehicles userVehicles);
    ScreensConfiguration GetScreensConfiguration(int nScreens, string userVehicle);
  }
}
