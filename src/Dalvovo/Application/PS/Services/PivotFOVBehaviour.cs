/*
 * Gives each client the initial horizontal FOV for its camera from the server. When spawned, the
 * owning client sends its simulator connection id to the server. The server looks up the matching
 * spawn-point FOV and sends it to all non-server peers. Each peer applies it only if the id is its
 * own.
 */
using Dalvovo.Application.Managers.Flow.Network;
using Unity.Netcode;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    public class PivotFOVBehaviour : AutoInjectNetworkBehaviour
    {
        ISpawnPointService _spawnPointService;
        ICameraService _cameraService;

        [Inject]
        void Resolve(ISpawnPointService spawnPointService, ICameraService cameraService)
        {
            _spawnPointService = spawnPointService;
            _cameraService = cameraService;
        }

        public override void OnNetworkSpawn()
        {
            base.OnNetworkSpawn();

            if (!IsServer)
            {
                Inject();
            }

            if (IsOwner)
            {
                int networkConnectionId = NetworkManager.Singleton.LocalClient.PlayerObject.GetComponent<PersistentPlayer>().SimulatorInfo.NetworkConnectionId;
                GetFOVInfoServerRpc(networkConnectionId);
            }
        }

        [Rpc(SendTo.Server)]
        void GetFOVInfoServerRpc(int networkConnectionId)
        {
            // Both RPCs do nothing once the NetworkManager has stopped listening.
            if (NetworkManager != null && NetworkManager.IsListening)
            {
                GetFOVInfoClientRpc(networkConnectionId, _spawnPointService.GetPlayerSpawnPointFOV(0, networkConnectionId));
            }
        }

        [Rpc(SendTo.NotServer)]
        void GetFOVInfoClientRpc(int networkConnectionId, float fov)
        {
            if (NetworkManager != null && NetworkManager.IsListening)
            {
                var connectionId = NetworkManager.Singleton.LocalClient.PlayerObject.GetComponent<PersistentPlayer>().SimulatorInfo.NetworkConnectionId;

                // The reply goes to every client, so this check stops one client's FOV from being
                // applied on the others.
                if (connectionId == networkConnectionId)
                {
                    _cameraService.LogicCamera.SetInitialHFov(fov);
                }
            }
        }

    }
}
