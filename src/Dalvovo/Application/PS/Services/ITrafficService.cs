/*
 * Simulation service whose only operation resets the traffic.
 */
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
  public interface ITrafficService : ISimulationService
  {
    void ResetTraffic();
  }
}
