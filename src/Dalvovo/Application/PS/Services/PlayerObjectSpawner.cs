using Dalvovo.Application.Managers.Flow.Network;
using Dalvovo.Application.PS.Services;
using Dalvovo.Utils;
using System;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Handles remote object spawning requests for a NetworkClient.
    /// </summary>
    public partial class PlayerObjectSpawner : NetworkBehaviour
    {
        /// <summary>
        /// Ids are unique only among this spawner's own requests. The server echoes them back
        /// unchanged so the client can find the matching callback.
        /// </summary>
        private ulong _requestIdCounter = 1;
        /// <summary>
        /// An entry is removed only after its notification arrives. A request the server drops
        /// stays here.
        /// </summary>
        private readonly Dictionary<ulong, Action<GameObject>> _pendingCallbacks = new();
        private NetworkInjectorManager _networkInjectorManager;
        
        private NetworkPrefabRegistry _prefabRegistry;
        
        public override void OnNetworkSpawn()
        {
            base.OnNetworkSpawn();
            
            // Rebuilt on every spawn and cleared on despawn.
            _prefabRegistry = new NetworkPrefabRegistry();
            _prefabRegistry.Initialize();
            
            _networkInjectorManager = NetworkManager.Singleton.GetComponent<NetworkInjectorManager>();
        }
        
        public override void OnNetworkDespawn()
        {
            _prefabRegistry.Clear();
        }
        
        /// <summary>
        /// Requests the server to spawn a NetworkObject and calls onSpawn after instantiation.
        /// </summary>
        public void RequestSpawnObject(GameObject prefab, Action<GameObject> onSpawn, SpawnSettings spawnSettings = null)
        {
            if (prefab == null || onSpawn == null)
            {
                Debug.LogError($"[{this}] Prefab or callback is null in RequestSpawnObject.");
                return;
            }

            var requestId = _requestIdCounter++;
            _pendingCallbacks[requestId] = onSpawn;
            
            // An index is sent because a GameObject cannot be an RPC parameter. The server
            // resolves it against the first NetworkPrefabsLists entry, so the registry and that
            // list must agree on positions.
            int prefabIndex = _prefabRegistry.GetPrefabIndex(prefab);
            
            if (spawnSettings == null)
            {
                RequestSpawnServerRpc(prefabIndex, requestId);
            }
            else
            {
                // A parent without a NetworkObject is sent as an empty reference; the server then
                // fails TryGet and leaves the object unparented.
                NetworkSpawnSettings networkSpawnSettings = new NetworkSpawnSettings(spawnSettings.Parent?.GetComponent<NetworkObject>(), spawnSettings.ResetTransformToParent);
                RequestSpawnServerRpc(prefabIndex, networkSpawnSettings, requestId);
            }
        }

        /// <summary>
        /// Server RPC for spawning requests originating from non-authoritative clients. Only the
        /// owner of this player object may call it, and the object is spawned for that owner.
        /// </summary>
        [ServerRpc]
        private void RequestSpawnServerRpc(int prefabIndex, ulong requestId)
        {
            // Ownership goes to this spawner's owner, who by the ServerRpc ownership rule is also
            // the caller.
            ServerSpawnObject(OwnerClientId, prefabIndex, null, requestId);
        }

        /// <summary>
        /// Server RPC for spawning requests that name a parent.
        /// </summary>
        [ServerRpc]
        private void RequestSpawnServerRpc(int prefabIndex, NetworkSpawnSettings spawnSettings, ulong requestId)
        {
            ServerSpawnObject(OwnerClientId, prefabIndex, spawnSettings, requestId);
        }
        
        private void ServerSpawnObject(ulong clientId, int prefabIndex, NetworkSpawnSettings spawnSettings, ulong requestId)
        {
            // Get prefab from registry
            GameObject prefab = GetPrefabFromIndex(prefabIndex);
            
            // An invalid index produces no object and no notification, so the client's callback
            // stays pending.
            if (prefab == null)
                return;

            // Spawn the object
            GameObject spawnedObject = ServerSpawnNetworkObject(prefab, clientId, spawnSettings);
            
            // Notify the client
            NotifyClientOfSpawnClientRpc(spawnedObject.GetComponent<NetworkObject>().NetworkObjectId, clientId, requestId);
        }
        
        private GameObject GetPrefabFromIndex(int index)
        {
            // Get prefab from the NetworkManager's prefab list
            var prefabList = NetworkManager.Singleton.NetworkConfig.Prefabs.NetworkPrefabsLists[0].PrefabList;
            
            if (index < 0 || index >= prefabList.Count)
            {
                Debug.LogWarning($"[{this}] Invalid prefab index: {index}");
                return null;
            }

            return prefabList[index].Prefab;
        }

        /// <summary>
        /// Creates and spawns a networked object on the server.
        /// </summary>
        private GameObject ServerSpawnNetworkObject(GameObject prefab, ulong clientId, NetworkSpawnSettings settings)
        {
            var obj = Instantiate(prefab);
            var netObj = obj.GetComponent<NetworkObject>();

            if (netObj == null)
                return null;

            // Parenting comes after spawning, because Netcode reparents only spawned
            // NetworkObjects under another spawned NetworkObject.
            netObj.SpawnWithOwnership(clientId);

            if (settings != null)
            {
                NetworkObjectReference parentRef = settings.Parent;
                if (parentRef.TryGet(out var parentNetObj) && parentNetObj != null)
                {
                    if (settings.ResetTransformToParent)
                        obj.transform.SetParentAndResetTransform(parentNetObj.transform);
                    else
                        obj.transform.SetParent(parentNetObj.transform, false);
                }
            }

            return obj;
        }

        /// <summary>
        /// Client RPC that notifies a specific client that their spawn request was fulfilled.
        /// </summary>
        [ClientRpc]
        private void NotifyClientOfSpawnClientRpc(ulong networkObjectId, ulong clientId, ulong requestId)
        {
            // Only process this RPC if this client is the intended recipient
            if (NetworkManager.Singleton.LocalClientId != clientId) 
                return;
            

            // If the object has not arrived in this client's spawned set yet, the error is logged
            // and the callback stays pending.
            if (!NetworkManager.Singleton.SpawnManager.SpawnedObjects.TryGetValue(networkObjectId, out var spawnedObject))
            {
                Debug.LogError($"[{this}] Could not find spawned object with ID {networkObjectId}");
                return;
            }
            
            // Injection comes before the callback, so the requester receives an already injected
            // object.
            _networkInjectorManager.InjectGameObject(spawnedObject.gameObject);

            // Invoke the callback with the spawned object
            if (_pendingCallbacks.TryGetValue(requestId, out var callback))
            {
                callback.Invoke(spawnedObject.gameObject);
                // Removed after the callback runs. If the callback throws, the entry remains.
                _pendingCallbacks.Remove(requestId);
            }
            else
            {
                Debug.LogWarning($"[{nameof(PlayerObjectSpawner)}] No callback registered for request ID {requestId}");
            }
        }
    }
}
