using Dalvovo.Utils;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Places the vehicle at the scene's spawn zones, at the point of each zone that suits its
    /// vehicle class, and the stations' objects at the vehicle's player spawn points: the children
    /// of its PLAYER_SPAWNPOINTS piece, one per network client in order.
    /// </summary>
    public class SpawnerManager : ISpawnerManager
    {
        private readonly IVehicle _vehicle;
        private readonly ISpawnPointService _spawnPointService;
        private int _spawnZoneId;

        public SpawnerManager(IVehicle vehicle, ISpawnPointService spawnPointService)
        {
            _vehicle = vehicle;
            _spawnPointService = spawnPointService;
        }

        /// <summary>
        /// The zone after the current one, back to the first after the last.
        /// </summary>
        public void NextSpawn() => SpawnAt((_spawnZoneId + 1) % _spawnPointService.SpawnZonesCount);

        public void SpawnAt(int spawnZoneId)
        {
            _spawnZoneId = spawnZoneId;
            _vehicle.Respawn(_spawnPointService.GetSceneSpawnPoint(spawnZoneId, _vehicle.VehicleConfiguration.VehicleClass).transform, null);
        }

        /// <summary>
        /// The object rides with the vehicle at that client's spawn point.
        /// </summary>
        public void SpawnAtPlayer(int networkClientId, Transform newObject)
        {
            var playerSpawnPoints = _vehicle.MainVehicle.GetComponentByPiece<Transform>(PieceType.PLAYER_SPAWNPOINTS);
            newObject.SetParentAndResetTransform(playerSpawnPoints.GetChild(networkClientId));
        }
    }
}
