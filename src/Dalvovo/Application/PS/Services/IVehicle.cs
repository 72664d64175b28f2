/*
 * Exposes a vehicle's main configurable part, its configuration and the player transform. Respawn
 * moves the vehicle to a transform and invokes a callback once spawning completes.
 */
using System;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
  public interface IVehicle
  {
    IConfigurableVehicle MainVehicle { get; }

    IVehicleConfiguration VehicleConfiguration { get; }

    Transform PlayerTransform { get; }

    void Respawn(Transform transform, Action onCompletedSpawn);

    void Shutdown();
  }
}
