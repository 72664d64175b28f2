using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
  /// <summary>
  /// Moves the player between spawn points.
  /// </summary>
  public interface ISpawnerManager
  {
    /// <summary>
    /// NextSpawn sends the player to the next spawn point in the internal list.
    /// </summary>
    void NextSpawn();

    /// <summary>
    /// Spawns at the zone with the given id.
    /// </summary>
    void SpawnAt(int spawnZoneId);

    /// <summary>
    /// Places newObject at the spawn of the client with the given network id.
    /// </summary>
    void SpawnAtPlayer(int networkClientId, Transform newObject);
  }
}
