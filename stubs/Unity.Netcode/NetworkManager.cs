// Stand-in for the runtime of Unity Netcode for GameObjects (Unity.Netcode): NetworkManager,
// NetworkBehaviour, NetworkObject, spawning and RPCs, as far as the project calls them. There is
// no transport: one process is its own host. StartHost makes it server and client (client 0),
// StartClient makes it a client, counted as connected at once (client 1, the first id a server
// gives), and Shutdown disconnects the local client. On connecting, the NetworkConfig's player
// prefab is spawned as the local client's player object. Spawning registers the object under an
// increasing id and calls OnNetworkSpawn. RPC methods run where they are called. The callbacks
// are raised as Netcode raises them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        public const ulong ServerClientId = 0;

        public static NetworkManager Singleton { get; private set; }

        public NetworkConfig NetworkConfig = new NetworkConfig();

        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }
        public bool IsHost => IsServer && IsClient;
        public bool IsListening { get; private set; }
        public ulong LocalClientId { get; private set; }
        public NetworkClient LocalClient { get; private set; }
        public NetworkSpawnManager SpawnManager { get; } = new NetworkSpawnManager();
        internal readonly List<NetworkClient> _connectedClients = new List<NetworkClient>();

        /// <summary>Only the server may read the connected clients, as in Netcode.</summary>
        public IReadOnlyList<NetworkClient> ConnectedClientsList
            => IsServer ? _connectedClients : throw new NotServerException("ConnectedClientsList should only be accessed on server.");

        public IReadOnlyList<ulong> ConnectedClientsIds => _connectedClients.Select(c => c.ClientId).ToList();
        public NetworkTime ServerTime => new NetworkTime(Time.timeAsDouble);
        public NetworkTime LocalTime => new NetworkTime(Time.timeAsDouble);

        public event Action OnServerStarted;
        public event Action<ulong> OnClientConnectedCallback;
        public event Action<ulong> OnClientDisconnectCallback;

        private void Awake() => Singleton = this;

        public bool StartHost()
        {
            if (IsListening) return false;
            IsServer = IsClient = IsListening = true;
            OnServerStarted?.Invoke();
            Connect(ServerClientId);
            return true;
        }

        public bool StartClient()
        {
            if (IsListening) return false;
            IsClient = IsListening = true;
            Connect(ServerClientId + 1);
            return true;
        }

        private void Connect(ulong clientId)
        {
            LocalClientId = clientId;
            LocalClient = new NetworkClient { ClientId = clientId };
            _connectedClients.Add(LocalClient);
            if (NetworkConfig.PlayerPrefab != null)
            {
                var player = Instantiate(NetworkConfig.PlayerPrefab).GetComponent<NetworkObject>();
                LocalClient.PlayerObject = player;
                player.SpawnWithOwnership(clientId);
            }
            OnClientConnectedCallback?.Invoke(clientId);
        }

        public void Shutdown(bool discardMessageQueue = false)
        {
            if (!IsListening) return;
            foreach (var spawned in SpawnManager.SpawnedObjects.Values.ToList()) spawned.Despawn();
            IsServer = IsClient = IsListening = false;
            _connectedClients.Clear();
            LocalClient = null;
            OnClientDisconnectCallback?.Invoke(LocalClientId);
        }
    }

    /// <summary>Thrown when a server-only member is used elsewhere.</summary>
    public class NotServerException : Exception
    {
        public NotServerException(string message) : base(message) { }
    }

    [Serializable]
    public class NetworkConfig
    {
        public GameObject PlayerPrefab;
        public NetworkTransport NetworkTransport;
        public NetworkPrefabs Prefabs = new NetworkPrefabs();
    }

    /// <summary>The transport a NetworkManager sends through; the stand-in has none of its own.</summary>
    public abstract class NetworkTransport : MonoBehaviour
    {
    }

    [Serializable]
    public class NetworkPrefabs
    {
        public List<NetworkPrefabsList> NetworkPrefabsLists = new List<NetworkPrefabsList>();
    }

    public class NetworkPrefabsList : ScriptableObject
    {
        public List<NetworkPrefab> PrefabList = new List<NetworkPrefab>();
    }

    [Serializable]
    public class NetworkPrefab
    {
        public GameObject Prefab;
    }

    public class NetworkClient
    {
        public ulong ClientId;
        public NetworkObject PlayerObject;
    }

    public readonly struct NetworkTime
    {
        public NetworkTime(double time) { Time = time; }
        public double Time { get; }
    }

    public class NetworkSpawnManager
    {
        private ulong _nextId = 1;
        public Dictionary<ulong, NetworkObject> SpawnedObjects { get; } = new Dictionary<ulong, NetworkObject>();

        internal ulong Register(NetworkObject networkObject)
        {
            var id = _nextId++;
            SpawnedObjects[id] = networkObject;
            return id;
        }

        public NetworkObject GetPlayerNetworkObject(ulong clientId)
            => NetworkManager.Singleton._connectedClients.FirstOrDefault(c => c.ClientId == clientId)?.PlayerObject;
    }

    public class NetworkObject : MonoBehaviour
    {
        /// <summary>The prefab's id, which the editor gives each network prefab; clones keep it.</summary>
        [SerializeField] private uint GlobalObjectIdHash;
        public uint PrefabIdHash => GlobalObjectIdHash;
        public ulong NetworkObjectId { get; private set; }
        public ulong OwnerClientId { get; private set; }
        public bool IsSpawned { get; private set; }
        public bool IsOwner => NetworkManager.Singleton != null && OwnerClientId == NetworkManager.Singleton.LocalClientId;

        public void Spawn(bool destroyWithScene = false) => SpawnWithOwnership(NetworkManager.ServerClientId, destroyWithScene);

        public void SpawnWithOwnership(ulong clientId, bool destroyWithScene = false)
        {
            if (IsSpawned) return;
            NetworkObjectId = NetworkManager.Singleton.SpawnManager.Register(this);
            OwnerClientId = clientId;
            IsSpawned = true;
            foreach (var behaviour in GetComponentsInChildren<NetworkBehaviour>(true)) behaviour.OnNetworkSpawn();
        }

        public void Despawn(bool destroy = true)
        {
            if (!IsSpawned) return;
            IsSpawned = false;
            NetworkManager.Singleton?.SpawnManager.SpawnedObjects.Remove(NetworkObjectId);
            foreach (var behaviour in GetComponentsInChildren<NetworkBehaviour>(true)) behaviour.OnNetworkDespawn();
            if (destroy) Destroy(gameObject);
        }

        /// <summary>Destroying a spawned object despawns it, as Netcode does.</summary>
        private void OnDestroy()
        {
            if (IsSpawned) Despawn(false);
        }
    }

    public abstract class NetworkBehaviour : MonoBehaviour
    {
        public NetworkManager NetworkManager => NetworkManager.Singleton;
        public NetworkObject NetworkObject => GetComponentInParent<NetworkObject>();
        public ulong OwnerClientId => NetworkObject != null ? NetworkObject.OwnerClientId : 0;
        public bool IsServer => NetworkManager != null && NetworkManager.IsServer;
        public bool IsClient => NetworkManager != null && NetworkManager.IsClient;
        public bool IsHost => NetworkManager != null && NetworkManager.IsHost;
        public bool IsOwner => NetworkObject != null && NetworkObject.IsOwner;

        public virtual void OnNetworkSpawn() { }
        public virtual void OnNetworkDespawn() { }
        public virtual void OnDestroy() { }
    }

    /// <summary>A reference to a spawned object that can cross the network: its id.</summary>
    public struct NetworkObjectReference : INetworkSerializable
    {
        private ulong _networkObjectId;

        public NetworkObjectReference(NetworkObject networkObject) { _networkObjectId = networkObject.NetworkObjectId; }

        public bool TryGet(out NetworkObject networkObject, NetworkManager networkManager = null)
        {
            networkObject = null;
            var manager = networkManager ?? NetworkManager.Singleton;
            return manager != null && manager.SpawnManager.SpawnedObjects.TryGetValue(_networkObjectId, out networkObject);
        }

        public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter => serializer.SerializeValue(ref _networkObjectId);

        public static implicit operator NetworkObjectReference(NetworkObject networkObject) => new NetworkObjectReference(networkObject);
    }

    public enum SendTo { Server, NotServer }

    [AttributeUsage(AttributeTargets.Method)]
    public class RpcAttribute : Attribute
    {
        public RpcAttribute(SendTo target) { Target = target; }
        public SendTo Target { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    public struct ServerRpcReceiveParams
    {
        public ulong SenderClientId;
    }

    /// <summary>
    /// An RPC runs where it is called, so its sender is the local client.
    /// </summary>
    public struct ServerRpcParams
    {
        private ServerRpcReceiveParams? _receive;

        public ServerRpcReceiveParams Receive
        {
            get => _receive ?? new ServerRpcReceiveParams { SenderClientId = NetworkManager.Singleton?.LocalClientId ?? 0 };
            set => _receive = value;
        }
    }

    public struct ClientRpcSendParams
    {
        public IReadOnlyList<ulong> TargetClientIds;
    }

    public struct ClientRpcParams
    {
        public ClientRpcSendParams Send;
    }
}
