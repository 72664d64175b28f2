// Stand-in for the runtime of Unity Netcode for GameObjects (Unity.Netcode): NetworkManager,
// NetworkBehaviour and NetworkObject, as far as the project calls them. There is no transport:
// one process is its own host. StartHost makes it server and client (client 0), StartClient
// makes it a client, counted as connected at once (client 1, the first id a server gives), and
// Shutdown disconnects the local client. The callbacks are raised as Netcode raises them.
using System;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        public const ulong ServerClientId = 0;

        public static NetworkManager Singleton { get; private set; }

        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }
        public bool IsHost => IsServer && IsClient;
        public bool IsListening { get; private set; }
        public ulong LocalClientId { get; private set; }

        public event Action OnServerStarted;
        public event Action<ulong> OnClientConnectedCallback;
        public event Action<ulong> OnClientDisconnectCallback;

        private void Awake() => Singleton = this;

        public bool StartHost()
        {
            if (IsListening) return false;
            IsServer = IsClient = IsListening = true;
            LocalClientId = ServerClientId;
            OnServerStarted?.Invoke();
            OnClientConnectedCallback?.Invoke(LocalClientId);
            return true;
        }

        public bool StartClient()
        {
            if (IsListening) return false;
            IsClient = IsListening = true;
            LocalClientId = ServerClientId + 1;
            OnClientConnectedCallback?.Invoke(LocalClientId);
            return true;
        }

        public void Shutdown(bool discardMessageQueue = false)
        {
            if (!IsListening) return;
            IsServer = IsClient = IsListening = false;
            OnClientDisconnectCallback?.Invoke(LocalClientId);
        }
    }

    public abstract class NetworkBehaviour : MonoBehaviour
    {
        public NetworkManager NetworkManager => NetworkManager.Singleton;
        public ulong OwnerClientId { get; internal set; }

        public virtual void OnNetworkSpawn() { }
        public virtual void OnNetworkDespawn() { }
        public virtual void OnDestroy() { }
    }

    public class NetworkObject : MonoBehaviour { }
}
