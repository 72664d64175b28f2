/*
 * Exposes a current speed value and a Transform.
 */
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
  public interface IVehiclePhysics
  {
    float CurrentSpeed { get; }
    Transform Transform { get; }
  }
}
