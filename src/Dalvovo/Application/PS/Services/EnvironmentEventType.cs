/*
 * Lists environment events in order: Fog (0), SlipperyRoad (1) and Aquaplaning (2).
 */
namespace Dalvovo.Application.PS.Services
{
  public enum EnvironmentEventType
  {
    Fog,
    SlipperyRoad,
    Aquaplaning
  }
}
