/*
 * Lists the channels that, paired with a DataBusKey, address IDatabusService reads and writes.
 */
namespace Dalvovo.Application.PS.Services
{
  public enum DatabusChannel
  {
    Vehicle,
    Environment,
    UI,
    Camera
  }
}
