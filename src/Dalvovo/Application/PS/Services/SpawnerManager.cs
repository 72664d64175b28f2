using System;
using Dalvovo.Utils;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Places the stations' objects at the vehicle's player spawn points: the children of its
    /// PLAYER_SPAWNPOINTS piece, one per network client in order. The scene's spawn zones come
    /// from the spawn point service, which is not part of this build yet.
    /// </summary>
    public class SpawnerManager : ISpawnerManager
    {
        private readonly IVehicle _vehicle;

        public SpawnerManager(IVehicle vehicle)
        {
            _vehicle = vehicle;
        }

        public void NextSpawn() => throw new NotSupportedException($"[{this}] The scene's spawn zones need ISpawnPointService");

        public void SpawnAt(int spawnZoneId) => throw new NotSupportedException($"[{this}] The scene's spawn zones need ISpawnPointService");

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
