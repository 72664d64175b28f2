/*
 * Holds a vehicle's class and spawn context, plus screen configurations keyed by int in a
 * SerializableDictionary.
 */
using Dalvovo.Utils;

namespace Dalvovo.Application.PS.Services
{
  public interface IVehicleConfiguration
  {
    VehicleClass VehicleClass { get; }
    SpawnContext SpawnContext { get; }
    SerializableDictionary<int, ScreensConfiguration> ScreensConfiguration { get; }
  }
}
