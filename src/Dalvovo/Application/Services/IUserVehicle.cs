/*
 * Describes a user vehicle: its UserVehicles id, its list of VehicleComponents and its
 * configuration.
 */
using Dalvovo.Application.PS.Services;
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Application.Services
{
  public interface IUserVehicle
  {
    UserVehicles Id { get; }
    List<VehicleComponents> ComponentUserVehicles { get; }
    IVehicleConfiguration VehicleConfiguration { get; }
  }
}
