/*
 * Lists simulator states; Available is zero and is therefore the default value.
 */
namespace Dalvovo.Application.PS.Services
{
  public enum SimulatorState
  {
    Available,
    Host,
    Connected,
    Disconnected
  }
}
