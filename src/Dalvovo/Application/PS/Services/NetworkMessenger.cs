/*
 * Finds peers on the local network over UDP, apart from the Netcode transport. Once its
 * NetworkObject spawns, both roles bind a shared socket to port 9000. The server broadcasts
 * TBroadCast packets and reads replies on that socket. Each client reads broadcasts there, hands
 * them to BroadcastReceived and answers the sender with CreateResponse's TResponse from a second
 * socket. Every packet starts with the application id and a type byte, so packets from other
 * applications or of the wrong kind are dropped.
 */
using Cysharp.Threading.Tasks;
using Dalvovo.Application.Core;
using Dalvovo.Application.Managers.Flow.Network;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Simple UPD-based auto-discovery script, with a unique application ID
    /// so that it doesn't get confused with other irrelevant applications.
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class NetworkMessenger<TBroadCast, TResponse> : AutoInjectNetworkBehaviour, IInitializable
        where TBroadCast : INetworkSerializable, new()
        where TResponse : INetworkSerializable, new()
    {
        /// <summary>
        /// Shared discovery port: broadcasts go to it, every peer listens on it, and a client's
        /// reply port is built on it (client id 2 replies from 9002).
        /// </summary>
        const ushort _LISTEN_PORT = 9000;

        /// <summary>
        /// Bound to the discovery port in both roles; the server sends broadcasts and reads replies
        /// through it, while a client reads broadcasts from it.
        /// </summary>
        UdpClient _udpServer;
        /// <summary>
        /// Client only: the socket that replies are sent from, so they leave from a per-client port
        /// rather than the shared one.
        /// </summary>
        UdpClient _udpClient;
        /// <summary>
        /// Written first in every packet header and compared on receipt; peers must hold the same
        /// value to see each other.
        /// </summary>
        [SerializeField] long _uniqueApplicationId;

        bool _isRunning;

        CancellationTokenSource _cancellationTokenSource;

        IApplicationManager _applicationManager;

        protected abstract TResponse CreateResponse();
        protected abstract void ProcessResponse(IPEndPoint sender, TResponse response);
        protected abstract void BroadcastReceived(IPEndPoint sender, TBroadCast broadCast);

        [Inject]
        void ResolveApplication(IApplicationManager applicationManager)
        {
            _applicationManager = applicationManager;
        }

        public void Initialize()
        {
            NetworkObject networkObject = GetComponent<NetworkObject>();
            networkObject.Spawn(destroyWithScene: false);
        }

        public override void OnNetworkSpawn()
        {
            base.OnNetworkSpawn();
            StartDiscovery();
        }

        /// <summary>
        /// When the id is still zero, the editor generates one from two random ints, the second
        /// shifted into the upper 32 bits.
        /// </summary>
        void OnValidate()
        {
            if (_uniqueApplicationId == 0)
            {
                _uniqueApplicationId = UnityEngine.Random.Range(int.MinValue, int.MaxValue) +
                                       ((long)UnityEngine.Random.Range(int.MinValue, int.MaxValue) << 32);
            }
        }

        void StartDiscovery()
        {
            _udpServer = new UdpClient
            {
                EnableBroadcast = true,
                MulticastLoopback = false,
                ExclusiveAddressUse = false,
            };
            // Address reuse lets more than one socket on the machine bind port 9000 at the same
            // time.
            _udpServer.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _udpServer.Client.Bind(new IPEndPoint(IPAddress.Any, _LISTEN_PORT));

            if (IsServer)
                StartServer();
            else
                StartClient();
        }

        void StartServer()
        {
            _isRunning = true;
            ListenAsync(ReceiveResponseAsync).Forget();
        }

        void StartClient()
        {
            Inject();

            // Each client binds its own reply port from its Netcode client id, so id 3 gives port
            // 9003.
            _udpClient = new UdpClient((ushort)(_LISTEN_PORT + NetworkManager.LocalClientId))
            {
                EnableBroadcast = true,
                MulticastLoopback = false
            };

            _isRunning = true;
            ListenAsync(ReceiveBroadcastAsync).Forget();
        }

        public override void OnNetworkDespawn()
        {
            // Clearing the flag ends the listen loop after the current receive, cancelling aborts
            // a pending await at once, and closing the sockets frees the ports.
            _isRunning = false;
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();
            _udpServer?.Close();
            _udpClient?.Close();
            base.OnNetworkDespawn();
        }

        /// <summary>
        /// Broadcasts a discovery message to all devices on the network using UDP (Server -> Clients).
        /// </summary>
        public void ServerBroadcast(TBroadCast broadCast)
        {
            if (!IsServer)
            {
                throw new InvalidOperationException(
                    $"Cannot send broadcast while not running in server mode.");
            }

            // The application's broadcast address setting, the whole network when it is absent.
            string broadcastAddress = _applicationManager.Info.BroadcastAddress;
            // A missing or empty setting falls back to the limited broadcast address
            // 255.255.255.255. Any other value must parse as an IP address, or Parse throws to the
            // caller, because this line is outside the try.
            var broadcastEP = new IPEndPoint(string.IsNullOrEmpty(broadcastAddress) ? IPAddress.Broadcast : IPAddress.Parse(broadcastAddress), _LISTEN_PORT);

            using var writer = new FastBufferWriter(1024, Allocator.Temp, 65536);
            WriteHeader(writer, MessageType.Broadcast);
            writer.WriteNetworkSerializable(ref broadCast);

            byte[] buffer = writer.ToArray();

            try
            {
                // The send is not awaited, so only errors raised while starting it reach the
                // catch. Nothing is sent while the socket does not exist yet.
                _ = _udpServer?.SendAsync(buffer, buffer.Length, broadcastEP);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        async UniTask ListenAsync(Func<UniTask> onReceiveTask)
        {
            // A fresh token source for each loop; OnNetworkDespawn cancels it to abort a receive
            // that would otherwise wait indefinitely.
            _cancellationTokenSource = new CancellationTokenSource();

            try
            {
                // Each receive handler catches its own errors, so a bad packet does not end the
                // loop. Only cancellation, whose exception is logged as a warning below, or a
                // cleared flag stops it.
                while (_isRunning)
                    await onReceiveTask().AttachExternalCancellation(_cancellationTokenSource.Token);
            }
            catch (Exception ex)
            {
                Debug.LogWarning(ex);
            }
            finally
            {
                _cancellationTokenSource?.Dispose();
            }
        }

        async UniTask ReceiveResponseAsync()
        {
            try
            {
                UdpReceiveResult result = await _udpServer.ReceiveAsync();

                // Inmediately create ArraySegment and FastBufferReader
                var segment = new ArraySegment<byte>(result.Buffer, 0, result.Buffer.Length);
                // The reader is disposed when the handler returns, after the message has been
                // deserialized and passed on.
                using var reader = new FastBufferReader(segment, Allocator.Persistent);

                // Read and check header
                if (!ReadAndCheckHeader(reader, MessageType.Response))
                    return;

                // Reached only when the application id and type byte match; the payload follows
                // the 9-byte header.
                reader.ReadNetworkSerializable(out TResponse message);
                ProcessResponse(result.RemoteEndPoint, message);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        async UniTask ReceiveBroadcastAsync()
        {
            try
            {
                UdpReceiveResult result = await _udpServer.ReceiveAsync();

                // Inmediately create ArraySegment and FastBufferReader
                var segment = new ArraySegment<byte>(result.Buffer, 0, result.Buffer.Length);
                using var reader = new FastBufferReader(segment, Allocator.Persistent);

                // Read and check header
                if (!ReadAndCheckHeader(reader, MessageType.Broadcast))
                    return;

                reader.ReadNetworkSerializable(out TBroadCast broadCast);
                BroadcastReceived(result.RemoteEndPoint, broadCast);

                // Respond to sender
                using var writer = new FastBufferWriter(1024, Allocator.Persistent, 65536);
                WriteHeader(writer, MessageType.Response);
                var response = CreateResponse();
                writer.WriteNetworkSerializable(ref response);

                // An oversized reply is only logged and is still sent.
                if (writer.Length > 1400)
                    Debug.LogError($"El paquete UDP es demasiado grande: {writer.Length} bytes.");

                byte[] buffer = writer.ToArray();
                if (_udpClient != null)
                {
                    // The reply goes to the endpoint the broadcast came from, which is the
                    // server's socket on the discovery port, where ReceiveResponseAsync reads it.
                    await _udpClient.SendAsync(buffer, buffer.Length, result.RemoteEndPoint);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        void WriteHeader(FastBufferWriter writer, MessageType messageType)
        {
            // Header layout: an 8-byte application id, then 1 type byte. ReadAndCheckHeader reads
            // them in this same order.
            writer.WriteValueSafe(ref _uniqueApplicationId);
            writer.WriteByteSafe((byte)messageType);
        }

        bool ReadAndCheckHeader(FastBufferReader reader, MessageType expectedType)
        {
            reader.ReadValueSafe(out long uniqueApplicationId);
            if (uniqueApplicationId != _uniqueApplicationId)
                return false;

            reader.ReadByteSafe(out byte messageType);
            return messageType == (byte)expectedType;
        }
    }
}
