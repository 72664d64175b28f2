/*
 * Lists traffic vehicle ids; the single member, KiaNiro, is zero and is the default.
 */
namespace Dalvovo.Application.PS.Services
{
  public enum TrafficVehiclesId
  {
    KiaNiro,
  }
}
