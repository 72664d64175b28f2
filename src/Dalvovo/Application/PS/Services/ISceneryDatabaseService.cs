/*
 * Reads scenery settings of any type T derived from ScenerySettings.
 */
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
  public interface ISceneryDatabaseService : ISimulationService
  {
    T Read<T>() where T : ScenerySettings;
  }
}
