/*
 * Moves a networked object onto a server-chosen spawn point. When it spawns, only the owning
 * client looks up its own PersistentPlayer and sends that player's connection id to the server in
 * two RPCs. The first asks the spawner manager to spawn at that player with this transform. The
 * second picks a spawn point from the session's connection list. From then on, the server copies
 * that spawn point's rotation and position onto this object every frame.
 */
using Dalvovo.Application.Managers.Session;
 using Dalvovo.Application.PS.Services;
using Unity.Netcode;
using UnityEngine;
using VContainer;
using System;

namespace Dalvovo.Application.PS.Services
{
    public class RelocationBehaviour : NetworkBehaviour
    {
        private ISpawnerManager _vehicleSpawnerManager;
        private ISessionManager _sessionManager;
        private ISpawnPointService _spawnPointService;
        private SpawnPointDescriptor _spawnPoint;
        private int _spawnPointId;

        [Inject]
        void Resolve(IVehicleService vehicleService, ISessionManager sessionManager, ISpawnPointService spawnPointService)
        {
            _vehicleSpawnerManager = vehicleService.SpawnerManager;
            _sessionManager = sessionManager;
            _spawnPointService = spawnPointService;

        }
        public override void OnNetworkSpawn()
        {
            if (IsOwner)
            {
                var controlledPlayer = NetworkManager.Singleton.LocalClient.PlayerObject.GetComponent<PersistentPlayer>();
                SetParentOnServerRpc(controlledPlayer.SimulatorInfo.NetworkConnectionId);
                SyncServerRpc(controlledPlayer.SimulatorInfo.NetworkConnectionId);
            }
        }
        private void Update()
        {
            // Runs only on the server and only once SyncServerRpc has found a spawn point; until
            // then the transform is left alone.
            if (IsServer && _spawnPoint != null)
                UpdateTransform(_spawnPoint.transform.rotation, _spawnPoint.transform.position);
        }

        void UpdateTransform(Quaternion newRotation, Vector3 newPosition)
        {
            transform.rotation = newRotation;
            transform.position = newPosition;
        }

        [ServerRpc]
        void SyncServerRpc(int networkConnectionId)
        {
            // If no connection matches the id, the loop ends with id 0 and spawn point 0 is used.
            _spawnPointId = 0;
            foreach (var item in _sessionManager.SimulatorInfo.NetworkConnections)
            {
                if (item.NetworkConnectionId.Equals(networkConnectionId))
                {
                    // Only connections with SyncTransform equal to 1 are followed; any other value
                    // returns early and leaves _spawnPoint as it was, so Update keeps doing
                    // nothing.
                    if (item.SyncTransform == 1)
                    {
                        _spawnPointId = item.SpawnPointId;
                        break;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            _spawnPoint = _spawnPointService.GetPlayerSpawnPoint(0, _spawnPointId);
        }
        [ServerRpc]
        void SetParentOnServerRpc(int networkConnectionId)
        {
            _vehicleSpawnerManager.SpawnAtPlayer(networkConnectionId, transform);
        }
    }
}
