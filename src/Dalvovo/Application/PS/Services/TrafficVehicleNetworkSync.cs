/*
 * Mirrors a pooled traffic vehicle's active state and color from the host to other clients. On
 * network spawn, a non-host client asks the server for the current active state and color; each
 * reply goes out as a ClientRpc that every client except the requester ignores. After that,
 * enabling or disabling the object on the host sends a ClientRpc that sets the same active state
 * on the other clients, while the host skips its own copy.
 */
using Unity.Netcode;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    public class TrafficVehicleNetworkSync : NetworkBehaviour
    {
        private TrafficVehicleComponentWrapper _vehicleComponentWrapper;

        public override void OnNetworkSpawn()
        {
            base.OnNetworkSpawn();
            _vehicleComponentWrapper = GetComponent<TrafficVehicleComponentWrapper>();

            if (!IsHost && IsClient)
            {
                RequestInitialStateServerRpc();
                RequestColorServerRpc();
            }
        }
        
        [ServerRpc(RequireOwnership = false)]
        private void RequestInitialStateServerRpc(ServerRpcParams rpcParams = default)
        {
            // Send current state to the requesting client
            // The server's current active state is sent so a late joiner sees the same pooled car
            // hidden or shown.
            SendInitialStateClientRpc(gameObject.activeInHierarchy, rpcParams.Receive.SenderClientId);
        }
        [ServerRpc(RequireOwnership = false)]
        private void RequestColorServerRpc(ServerRpcParams rpcParams = default)
        {
            // Without the wrapper component no color reply is sent.
            if (_vehicleComponentWrapper == null) return;
            SendColorClientRpc(_vehicleComponentWrapper.VehicleColor, rpcParams.Receive.SenderClientId);
        }
        
        [ClientRpc]
        private void SendInitialStateClientRpc(bool vehicleEnable, ulong targetClientId)
        {
            // A ClientRpc reaches every client, so this id check makes only the requesting client
            // apply the state.
            if (NetworkManager.Singleton.LocalClientId != targetClientId) return;

            SetVehicleEnabled(vehicleEnable);
        }

        [ClientRpc]
        private void SendColorClientRpc(Color color, ulong clientId)
        {
            if (NetworkManager.Singleton.LocalClientId != clientId) return;

            _vehicleComponentWrapper?.ConfigureVehicleColor(color);
        }

        private void OnDisable()
        {
            // Only the host broadcasts, so a client toggling its own copy in SetVehicleEnabled
            // sends nothing back.
            if (!IsHost) return;
            DeactivateVehicleClientRpc();
        }

        [ClientRpc]
        public void DeactivateVehicleClientRpc()
        {
            // Host executes methods locally, avoiding to be disabled twice
            if (IsHost) return;

            SetVehicleEnabled(false);
        }

        private void OnEnable()
        {
            if (!IsHost) return;
            ActivateVehicleClientRpc();
        }

        [ClientRpc]
        public void ActivateVehicleClientRpc()
        {
            // Host executes methods locally, avoiding to be enabled twice
            if (IsHost) return;

            SetVehicleEnabled(true);
        }

        private void SetVehicleEnabled(bool enabled)
        {
            gameObject.SetActive(enabled);
        }
    }
}
