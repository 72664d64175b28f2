/*
 * InitializeService binds a shared UDP socket, starts an async receive loop and a once-per-second
 * announce coroutine. ReadMessage filters incoming datagrams down to session messages for this
 * station; StartSession points the Unity transport at the host named in the message and starts
 * Netcode as host or client. StopSession and the workflow-state handler together decide when
 * Netcode shuts down and the flow returns to the previous scope. _inSession is the state they
 * share: it ends announcing, refuses a second start and tells the Simulation-state handler whether
 * to report the start or leave.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using Dalvovo.Application.Core;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Flow.Network;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.Telematics;
using Unity.Collections;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// The network manager of the simulator station, exposed as a PS service. On UDP 7777 it
    /// announces the simulator while it is free and takes the session messages the instructor
    /// addresses to its serial number: StartSession makes it the session's host, JoinSession a
    /// client, StopSession ends the session. It reports ready once it has a session, so the PS
    /// scope goes on to load it, and it reports the simulation's start and elapsed time.
    /// </summary>
    public class PSNetworkService : NetworkManager, IPSNetworkService
    {
        /// <summary>
        /// Used both as the local bind port and as the broadcast target port, and sent as Port in
        /// every PSBroadcastData.
        /// </summary>
        private const ushort _DEFAULT_PORT = 7777;
        /// <summary>
        /// Seconds between SimulatorAvailable broadcasts while no session is running.
        /// </summary>
        private const float _ANNOUNCE_INTERVAL = 1f;

        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public event Action<ulong> OnClientConnected;
        public event Action<ulong> OnClientDisconnected;
        public event Action OnServerConnected;

        private IFlowManager _flowManager;
        private ITelematicService _telematicService;
        private IApplicationManager _applicationManager;
        private ISessionManager _sessionManager;
        private ISessionTimeManager _sessionTimeManager;

        private UdpClient _udpClient;
        private IPEndPoint _broadcastEndPoint;
        /// <summary>
        /// Written as the header of every sent message and compared with the body of every received
        /// session message.
        /// </summary>
        private string _serialNumber;
        private string _ip;
        private bool _inSession;

        [Inject]
        public void Resolve(IFlowManager flowManager, ITelematicService telematicService, IApplicationManager applicationManager,
            ISessionManager sessionManager, ISessionTimeManager sessionTimeManager)
        {
            _flowManager = flowManager;
            _telematicService = telematicService;
            _applicationManager = applicationManager;
            _sessionManager = sessionManager;
            _sessionTimeManager = sessionTimeManager;
        }

        public void InitializeService()
        {
            // The NetworkInjectorManager must be on this same GameObject; without it GetComponent
            // returns null and this call throws.
            GetComponent<NetworkInjectorManager>().Initialize(_flowManager);
            _serialNumber = _telematicService.GetSerialNumber();
            // Built before LocalIp runs, because LocalIp connects a socket to this endpoint to
            // find the local address.
            _broadcastEndPoint = new IPEndPoint(BroadcastAddress(), _DEFAULT_PORT);
            _ip = LocalIp();

            // The port is shared, so the instructor and other stations on this machine bind it too.
            _udpClient = new UdpClient();
            // ReuseAddress only applies to binds made after it is set, so it has to come before
            // Bind.
            _udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _udpClient.Client.Bind(new IPEndPoint(IPAddress.Any, _DEFAULT_PORT));
            _udpClient.EnableBroadcast = true;

            // Every handler added here is removed in ShutdownService; the two lists must stay in
            // step or a handler outlives the service.
            OnServerStarted += RaiseServerConnected;
            OnClientConnectedCallback += RaiseClientConnected;
            OnClientDisconnectCallback += RaiseClientDisconnected;
            _flowManager.OnWorkflowStateChanged += OnWorkflowStateChanged;
            _sessionTimeManager.OnElapsedTimeChanged += SendElapsedTime;

            // Must be false before Announce starts, since its loop ends as soon as _inSession is
            // true.
            IsServiceReady = false;
            _inSession = false;
            // Not awaited: the loop runs on its own until closing the socket makes ReceiveAsync
            // throw.
            ListenAsync(_udpClient);
            StartCoroutine(Announce());
            Debug.Log($"[{this}] Simulator {_serialNumber} available at {_ip}:{_DEFAULT_PORT}");
        }

        public void ShutdownService()
        {
            OnServerStarted -= RaiseServerConnected;
            OnClientConnectedCallback -= RaiseClientConnected;
            OnClientDisconnectCallback -= RaiseClientDisconnected;
            _flowManager.OnWorkflowStateChanged -= OnWorkflowStateChanged;
            _sessionTimeManager.OnElapsedTimeChanged -= SendElapsedTime;

            // Stops Announce if it still runs, then Netcode; closing the socket last ends
            // ListenAsync through one of its catch branches.
            StopAllCoroutines();
            Shutdown();
            _udpClient.Close();
            IsServiceReady = false;
        }

        private IPAddress BroadcastAddress()
        {
            string address = _applicationManager.Info.BroadcastAddress;
            return string.IsNullOrEmpty(address) ? IPAddress.Broadcast : IPAddress.Parse(address);
        }

        /// <summary>
        /// The address this machine sends from towards the broadcast target; connecting a UDP
        /// socket sends nothing.
        /// </summary>
        private string LocalIp()
        {
            using Socket socket = new(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) { EnableBroadcast = true };
            socket.Connect(_broadcastEndPoint);
            // LocalEndPoint is only set once Connect has chosen a route, and its address is the
            // interface that route leaves through.
            return ((IPEndPoint)socket.LocalEndPoint).Address.ToString();
        }

        private IEnumerator Announce()
        {
            // After StartSession sets _inSession the loop ends at its next check, up to one
            // interval later.
            while (!_inSession)
            {
                SendBroadcastData(MessageType.SimulatorAvailable);
                yield return new WaitForSeconds(_ANNOUNCE_INTERVAL);
            }
        }

        // ================================================================
        // Receive
        // ================================================================

        private async void ListenAsync(UdpClient udpClient)
        {
            // Each awaited receive yields one datagram; the loop only ends through the catches
            // below.
            while (true)
            {
                UdpReceiveResult result;
                try
                {
                    result = await udpClient.ReceiveAsync();
                }
                catch (ObjectDisposedException)
                {
                    // Thrown once ShutdownService closes the socket; the loop ends without
                    // logging.
                    return;
                }
                catch (SocketException)
                {
                    // A socket error also ends listening, and nothing here starts the loop again.
                    return;
                }

                // A datagram that fails to parse is logged and skipped, so one bad message doesn't
                // stop the loop.
                try
                {
                    ReadMessage(result.Buffer);
                }
                catch (Exception e)
                {
                    Debug.LogError($"[{this}] Message from {result.RemoteEndPoint} not read: {e}");
                }
            }
        }

        /// <summary>
        /// Only the session messages addressed to this simulator are taken; the header names the
        /// sender, the message body the simulator.
        /// </summary>
        private void ReadMessage(byte[] buffer)
        {
            using FastBufferReader reader = new(new ArraySegment<byte>(buffer), Allocator.Temp);
            // Mirrors Send's header: the serial number string, written with oneByteChars false,
            // then one message-type byte.
            reader.ReadValueSafe(out string senderSerialNumber, false);
            reader.ReadByteSafe(out byte messageTypeValue);
            MessageType messageType = (MessageType)messageTypeValue;

            // Every other type, including any of this station's own broadcasts that come back on
            // the shared port, ends here before the body is read.
            if (messageType != MessageType.StartSession && messageType != MessageType.JoinSession && messageType != MessageType.StopSession)
                return;

            reader.ReadNetworkSerializable(out SessionBroadcastData sessionBroadcastData);
            // The header's sender serial is not checked; only the body's serialNumber has to equal
            // this simulator's.
            if (sessionBroadcastData.serialNumber != _serialNumber)
                return;

            // A stop is taken at any time; a Start or Join while a session runs is ignored, so
            // only the first one counts.
            if (messageType == MessageType.StopSession)
                StopSession();
            else if (!_inSession)
                StartSession(messageType == MessageType.StartSession ? SimulatorMode.Host : SimulatorMode.Client, sessionBroadcastData);
        }

        // ================================================================
        // Session
        // ================================================================

        private void StartSession(SimulatorMode mode, SessionBroadcastData sessionBroadcastData)
        {
            // Set before anything else so Announce stops and any later Start or Join is refused.
            _inSession = true;
            _sessionManager.Initialize(mode, JsonUtility.FromJson<SessionInfo>(sessionBroadcastData.session));

            // The transport gets the host's address and port before StartHost or StartClient,
            // which use them when they start.
            GetComponent<UnityTransport>().SetConnectionData(sessionBroadcastData.hostIP, sessionBroadcastData.sessionPort);
            if (mode == SimulatorMode.Host)
                StartHost();
            else
                StartClient();

            // Tells the network this station is taken before readiness is raised.
            SendBroadcastData(MessageType.SimulatorInSession);
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// A session stopped while it still loads keeps its network, which its scope's networked
        /// objects are spawned through, and closes once its simulation has started.
        /// </summary>
        private void StopSession()
        {
            // A stop with no session running, or a repeated stop, does nothing.
            if (!_inSession)
                return;

            Debug.Log($"[{this}] Session stopped");
            _inSession = false;
            SendBroadcastData(MessageType.SimulatorOutSession);

            // Otherwise the leave happens in OnWorkflowStateChanged, which on entering Simulation
            // finds _inSession false.
            if (_flowManager.CurrentState == WorkflowState.Simulation)
                LeaveSession();
        }

        private void LeaveSession()
        {
            // Netcode shuts down before the flow goes back, so the previous scope starts with no
            // host or client running.
            Shutdown();
            _flowManager.UpdateToPreviousScope();
        }

        private void OnWorkflowStateChanged(WorkflowState state)
        {
            if (state != WorkflowState.Simulation)
                return;

            // A session stopped while loading ends here, at the moment its simulation begins.
            if (!_inSession)
            {
                LeaveSession();
                return;
            }

            // The round-trip format "o" keeps the UTC "Z" suffix and seven fractional-second
            // digits.
            SendParameters(MessageType.SimulationStart, DateTime.UtcNow.ToString("o"));
        }

        private void SendElapsedTime(float elapsedTime)
        {
            // Each elapsed-time change from the session time manager goes out as its own
            // broadcast.
            SendParameters(MessageType.ElapsedTimeUpdate, elapsedTime.ToString());
        }

        private void RaiseServerConnected() => OnServerConnected?.Invoke();
        private void RaiseClientConnected(ulong clientId) => OnClientConnected?.Invoke(clientId);
        private void RaiseClientDisconnected(ulong clientId) => OnClientDisconnected?.Invoke(clientId);

        // ================================================================
        // Send
        // ================================================================

        private void SendBroadcastData(MessageType messageType)
        {
            // The body carries this station's address, port and serial; Message repeats the
            // header's message type.
            Send(messageType, new PSBroadcastData
            {
                Ip = _ip,
                Port = _DEFAULT_PORT,
                SerialNumber = _serialNumber,
                Message = messageType
            });
        }

        private void SendParameters(MessageType messageType, string parameters)
        {
            Send(messageType, new PSBroadcastParameters
            {
                SerialNumber = _serialNumber,
                Params = parameters,
                Message = messageType
            });
        }

        /// <summary>
        /// Header (this simulator's serial number and the message type), then the message.
        /// </summary>
        private void Send<T>(MessageType messageType, T message) where T : INetworkSerializable
        {
            using FastBufferWriter writer = new(1024, Allocator.Temp);
            // The writer holds at most its 1024 initial bytes, and the Safe writes throw once
            // header and message exceed them.
            writer.WriteValueSafe(_serialNumber, false);
            writer.WriteByteSafe((byte)messageType);
            writer.WriteNetworkSerializable(message);

            // ToArray copies only the bytes written, so the datagram is as long as the message,
            // not 1024 bytes.
            byte[] messageBytes = writer.ToArray();
            // Every message goes to the broadcast endpoint, and the send is synchronous.
            _udpClient.Send(messageBytes, messageBytes.Length, _broadcastEndPoint);
        }
    }
}
