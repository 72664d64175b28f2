/*
 * Registers and looks up spawn points. Scene spawn points are found by spawn zone id and
 * VehicleClass, and player spawn points by player id and index, along with a per-point FOV. The
 * service also reports the spawn zone count, returns every registered player point as nested
 * dictionaries, and initializes override pivots for a vehicle string and a player transform.
 */
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using System.Collections.Generic;
using UnityEngine;
namespace Dalvovo.Application.PS.Services
{
    public interface ISpawnPointService : ISimulationService
  {
    /// <summary>
    /// Two overloads register a player spawn point, one from SpawnPointData and one from a
    /// SpawnPointDescriptor, each with the same player id and index.
    /// </summary>
    void RegisterPlayerSpawnPoint(SpawnPointData spawnPointData, int playerId, int spawnPointIndex);

    void RegisterPlayerSpawnPoint(SpawnPointDescriptor spawnPointDescriptor, int playerId, int spawnPointIndex);

    int SpawnZonesCount { get; }

    SpawnPointDescriptor GetSceneSpawnPoint(int spawnZoneId, VehicleClass vehicleClass);

    SpawnPointDescriptor GetPlayerSpawnPoint(int playerId, int spawnPointIndex);

    float GetPlayerSpawnPointFOV(int playerId, int spawnPointIndex);

    Dictionary<int, Dictionary<int, SpawnPointDescriptor>> GetPlayerSpawnPoints();

    void InitializeOverridePivots(string vehicle, Transform playerTransform);
  }
}
