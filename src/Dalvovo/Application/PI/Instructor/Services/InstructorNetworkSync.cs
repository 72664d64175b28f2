/*
 * Discovers simulators over UDP broadcast on port 7777 and sends them session commands on the same
 * socket. StartDiscovery binds one client and starts a background loop; each datagram carries a
 * header (sender serial string, then a message-type byte) and a payload that ProcessMessage routes
 * to handlers. The handlers move serial numbers between the available list and the ready list and
 * raise events. StartSession, JoinSession and StopSession write the same header with this
 * instance's serial and broadcast a SessionBroadcastData. Sending uses the client that
 * StartDiscovery creates, so discovery must be running before any session action.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using System.Collections.Generic;
using Dalvovo.Application.Core;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.PI.Instructor.Missions;
using VContainer;

namespace Dalvovo.Application.PI.Instructor.Services
{
    public class InstructorNetworkSync : MonoBehaviour
    {
        // ================================================================
        // Fields
        // ================================================================

        private const ushort _DEFAULT_PORT = 7777;

        /// <summary>
        /// Holds simulators heard announcing availability, keyed by SerialNumber; the handlers
        /// never add a second entry for the same serial.
        /// </summary>
        private readonly List<SimulatorData> _availableSimulators = new();
        /// <summary>
        /// Holds serial numbers of simulators reported as in a session; these are promoted by
        /// SimulationStart or ElapsedTimeUpdate messages.
        /// </summary>
        private readonly List<string> _readySimulators = new();
        /// <summary>
        /// Seeded with the discovery port so the list is never empty and GetNextAvailablePort
        /// starts handing out ports above it.
        /// </summary>
        private readonly List<ushort> _reservedPorts = new() { _DEFAULT_PORT };

        /// <summary>
        /// The same socket both receives broadcasts and sends session commands; it is null before
        /// StartDiscovery and after StopDiscovery.
        /// </summary>
        private UdpClient _defaultClient;
        private CancellationTokenSource _cancellationToken;

        private string _serialNumber;
        private IPAddress _broadcastAddress = IPAddress.Broadcast;

        // ================================================================
        // Events
        // ================================================================

        public Action<string> OnUpdateDevices;
        public Action<string, string> OnSimulationInit;
        public Action<string, string> OnUpdateSimulationTime;

        // ================================================================
        // Properties
        // ================================================================

        public List<SimulatorData> AvailableSimulators => _availableSimulators;
        public List<string> ReadySimulators => _readySimulators;
        public bool IsRunning { get; private set; }

        /// <summary>
        /// The application settings may name the broadcast target; without one the broadcast
        /// address is used.
        /// </summary>
        [Inject]
        public void Resolve(IApplicationManager applicationManager)
        {
            // IPAddress.Parse throws on text that is not an IP address, so a malformed setting
            // fails injection instead of falling back.
            if (!string.IsNullOrEmpty(applicationManager.Info.BroadcastAddress))
                _broadcastAddress = IPAddress.Parse(applicationManager.Info.BroadcastAddress);
        }

        // ================================================================
        // Discovery 
        // ================================================================

        public void StartDiscovery(string serialNumber)
        {
            // Stopping first closes any earlier socket, so port 7777 is free before
            // CreateDefaultClient binds it again. The ready list is kept here; only the available
            // list is cleared.
            StopDiscovery();
            _serialNumber = serialNumber;
            _availableSimulators.Clear();

            _cancellationToken = new CancellationTokenSource();
            CreateDefaultClient();
            // The returned task isn't awaited: StartDiscovery returns at once while the loop keeps
            // running until cancellation or socket close.
            ListenAsync(ReceiveBroadcastAsync, _cancellationToken.Token);
            IsRunning = true;
        }

        private void CreateDefaultClient()
        {
            _defaultClient = new UdpClient();

            // ReuseAddress must be set before Bind, because the option only affects a socket that
            // is not yet bound.
            _defaultClient.Client.SetSocketOption(
                SocketOptionLevel.Socket,
                SocketOptionName.ReuseAddress,
                true
            );

            // Binding to IPAddress.Any on the discovery port lets this socket receive broadcasts
            // from simulators on every interface.
            _defaultClient.Client.Bind(
                new IPEndPoint(IPAddress.Any, _DEFAULT_PORT)
            );

            _defaultClient.EnableBroadcast = true;
            _defaultClient.MulticastLoopback = false;
        }

        // ================================================================
        // Listen Loop
        // ================================================================

        private async Task ListenAsync(
            Func<Task> onReceiveTask,
            CancellationToken token
        )
        {
            while (true)
            {
                // A cancel seen here throws out of the loop and ends the task. A cancel raised
                // during a receive is caught below and breaks the loop instead.
                token.ThrowIfCancellationRequested();

                try
                {
                    await onReceiveTask();
                }
                catch (OperationCanceledException)
                {
                    // Cancellation and a disposed socket both end the loop quietly. Any other
                    // error is logged, and the loop keeps listening, so one bad datagram does not
                    // stop discovery.
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (Exception e)
                {
                    Debug.LogError(
                        $"[{this}] ListenAsync exception: {e}"
                    );
                }
            }
        }

        private async Task ReceiveBroadcastAsync()
        {
            // ReceiveAsync takes no token, so a pending receive is ended by StopDiscovery closing
            // the client, not by the cancellation token.
            UdpReceiveResult result =
                await _defaultClient.ReceiveAsync();

            ArraySegment<byte> messageSegment =
                new(result.Buffer, 0, result.Buffer.Length);

            using FastBufferReader reader =
                new(messageSegment, Allocator.Persistent);

            await ReadHeader(
                reader,
                result.RemoteEndPoint
            );
        }

        private async Task ReadHeader(
            FastBufferReader reader,
            IPEndPoint remoteEndPoint
        )
        {
            // The sender's serial is read only to advance past it to the type byte. Passing false
            // must match the false that WriteHeader uses when writing the string.
            reader.ReadValueSafe(out string serialNumber, false);

            reader.ReadByteSafe(out byte messageTypeValue);

            // Any byte value casts without error. Values that no branch in ProcessMessage handles,
            // including the session-command types this class sends, are ignored with their payload
            // unread.
            MessageType messageType = (MessageType)messageTypeValue;

            ProcessMessage(messageType, remoteEndPoint, reader);

            await Task.CompletedTask;
        }

        // ================================================================
        // Message Processing
        // ================================================================

        private void ProcessMessage(
            MessageType messageType,
            IPEndPoint remoteEndPoint,
            FastBufferReader reader
        )
        {
            // Availability and leaving a session are handled alike: both put the simulator back in
            // the available list. Entering a session only removes it.
            if (messageType == MessageType.SimulatorAvailable)
            {
                reader.ReadNetworkSerializable(
                    out PSBroadcastData psBroadcastData
                );

                SimulatorAvailable(psBroadcastData);
            }
            else if (messageType == MessageType.SimulatorInSession)
            {
                reader.ReadNetworkSerializable(
                    out PSBroadcastData psBroadcastData
                );

                SimulatorNotAvailable(psBroadcastData);
            }
            else if (messageType == MessageType.SimulatorOutSession)
            {
                reader.ReadNetworkSerializable(
                    out PSBroadcastData psBroadcastData
                );

                SimulatorAvailable(psBroadcastData);
            }
            else if (messageType == MessageType.ElapsedTimeUpdate)
            {
                reader.ReadNetworkSerializable(
                    out PSBroadcastParameters psBroadcastParameters
                );

                SimulatorUpdateSessionTime(psBroadcastParameters);
            }
            else if (messageType == MessageType.SimulationStart)
            {
                reader.ReadNetworkSerializable(
                    out PSBroadcastParameters psBroadcastParameters
                );

                SimulatorInSession(psBroadcastParameters);
            }
        }

        // ================================================================
        // Simulator State Handling
        // ================================================================

        private void SimulatorAvailable(
            PSBroadcastData psBroadcastData
        )
        {
            // A repeated announcement from a known simulator returns before logging or raising
            // OnUpdateDevices, so the event fires once per newly listed serial.
            if (_availableSimulators.Exists(
                    s => s.SerialNumber == psBroadcastData.SerialNumber))
            {
                return;
            }

            Debug.Log(
                $"[{this}] Available Simulator: {psBroadcastData.SerialNumber}"
            );

            // A simulator announcing availability is no longer in a session, so it leaves the
            // ready list before it joins the available one.
            if (_readySimulators.Exists(
                    s => s == psBroadcastData.SerialNumber))
            {
                _readySimulators.Remove(
                    psBroadcastData.SerialNumber
                );
            }

            SimulatorData sim = new()
            {
                Ip = psBroadcastData.Ip,
                Port = psBroadcastData.Port,
                SerialNumber = psBroadcastData.SerialNumber
            };

            _availableSimulators.Add(sim);
            // Listeners receive a ready-made user message that contains the serial, not a bare id.
            OnUpdateDevices?.Invoke("Nuevo simulador disponible con id: " + sim.SerialNumber);
        }

        /// <summary>
        /// Only the available list changes here; a serial in the ready list stays there.
        /// </summary>
        private void SimulatorNotAvailable(
            PSBroadcastData psBroadcastData
        )
        {
            if (_availableSimulators.Exists(
                    s => s.SerialNumber == psBroadcastData.SerialNumber))
            {
                _availableSimulators.RemoveAll(
                    s => s.SerialNumber == psBroadcastData.SerialNumber
                );
            }
        }

        private void SimulatorInSession(
            PSBroadcastParameters psBroadcastData
        )
        {
            // A simulator already ready returns early, so OnSimulationInit fires only when a start
            // arrives for a simulator not yet in the ready list.
            if (_readySimulators.Exists(
                    s => s == psBroadcastData.SerialNumber))
            {
                return;
            }

            Debug.Log(
                $"[{this}] Ready Simulator: {psBroadcastData.SerialNumber}"
            );

            if (_availableSimulators.Exists(
                    s => s.SerialNumber == psBroadcastData.SerialNumber))
            {
                _availableSimulators.RemoveAll(
                    s => s.SerialNumber == psBroadcastData.SerialNumber
                );
            }
            _readySimulators.Add(psBroadcastData.SerialNumber);
            OnSimulationInit?.Invoke(psBroadcastData.SerialNumber, psBroadcastData.Params);
        }

        /// <summary>
        /// Time updates also promote the simulator to ready, so a session already running when
        /// discovery starts is still picked up. This path never raises OnSimulationInit, but
        /// OnUpdateSimulationTime fires on every update.
        /// </summary>
        private void SimulatorUpdateSessionTime(
            PSBroadcastParameters simulatorBroadcastData
        )
        {
            if (!_readySimulators.Contains(
                    simulatorBroadcastData.SerialNumber))
            {
                _readySimulators.Add(
                    simulatorBroadcastData.SerialNumber
                );
            }

            if (_availableSimulators.Exists(
                    s => s.SerialNumber == simulatorBroadcastData.SerialNumber))
            {
                _availableSimulators.RemoveAll(
                    s => s.SerialNumber == simulatorBroadcastData.SerialNumber
                );
            }

            OnUpdateSimulationTime?.Invoke(simulatorBroadcastData.SerialNumber, simulatorBroadcastData.Params);
        }

        // ================================================================
        // Stop Discovery
        // ================================================================

        public void StopDiscovery()
        {
            // IsRunning drops even when no client exists, so the flag is false after any call.
            IsRunning = false;

            if (_defaultClient == null)
            {
                return;
            }

            try
            {
                // Closing first makes the pending ReceiveAsync fail, and ListenAsync exits on that
                // failure. The cancel then stops the loop at its next check, and clearing the
                // field lets a later StartDiscovery build a fresh client.
                _defaultClient.Close();
            }
            catch (Exception e)
            {
                Debug.Log(
                    $"[{this}] Stop discovery exception: {e}"
                );
            }

            _cancellationToken?.Cancel();
            _defaultClient = null;
        }

        // ================================================================
        // Session Broadcast
        // ================================================================

        private Task SendSessionBroadcast(
            SessionBroadcastData sessionBroadcastData,
            MessageType messageType
        )
        {
            // The session info grows with its ids and exercise, so the buffer may grow up to the
            // largest UDP datagram.
            using FastBufferWriter writer =
                new(1024, Allocator.Temp, 65507);

            // The header layout matches what ReadHeader expects: the serial this instance was
            // given in StartDiscovery, then the type byte.
            WriteHeader(writer, messageType);

            writer.WriteValueSafe(
                ref sessionBroadcastData
            );

            byte[] messageBytes =
                writer.ToArray();

            IPEndPoint endPoint =
                new(
                    _broadcastAddress,
                    _DEFAULT_PORT
                );

            // The send is synchronous, and the returned task is already complete. A null
            // _defaultClient, before StartDiscovery or after StopDiscovery, makes this throw.
            _defaultClient.Send(
                messageBytes,
                messageBytes.Length,
                endPoint
            );

            // Callers do not await this task, so nothing here depends on it.
            return Task.CompletedTask;
        }

        private void WriteHeader(
            FastBufferWriter writer,
            MessageType messageType
        )
        {
            writer.WriteValueSafe(_serialNumber, false);
            writer.WriteByteSafe((byte)messageType);
        }

        // ================================================================
        // Session Actions
        // ================================================================

        public void StartSession(
            string simulator,
            Mission mission,
            SessionInfo sessionInfo
        )
        {
            // StartSession and JoinSession build the same payload: the target serial plus the
            // mission's host address and port. Only the message type differs.
            SessionBroadcastData sessionBroadcastData = new()
            {
                serialNumber = simulator,
                hostIP = mission.SessionIp,
                sessionPort = mission.SessionPort,
                session = GetSession(sessionInfo)
            };

            Debug.Log(
                $"[{this}] Starting session: {simulator}"
            );

            SendSessionBroadcast(sessionBroadcastData, MessageType.StartSession);
        }

        public void JoinSession(
            string simulator,
            Mission mission,
            SessionInfo sessionInfo
        )
        {
            SessionBroadcastData sessionBroadcastData = new()
            {
                serialNumber = simulator,
                hostIP = mission.SessionIp,
                sessionPort = mission.SessionPort,
                session = GetSession(sessionInfo)
            };

            Debug.Log(
                $"[{this}] Joining session: {simulator}"
            );

            SendSessionBroadcast(sessionBroadcastData, MessageType.JoinSession);
        }

        public void StopSession(string serialNumber)
        {
            // The stop payload has no host, port 0 and the JSON of a default SessionInfo, so it
            // carries only the target serial.
            SessionBroadcastData sessionBroadcastData = new()
            {
                serialNumber = serialNumber,
                sessionPort = 0,
                session = GetSession(new SessionInfo())
            };

            PSBroadcastData simData = new()
            {
                SerialNumber = serialNumber,
                Message = MessageType.SimulatorOutSession
            };
            // The simulator is dropped from the local available list before the command is sent;
            // its ready-list entry is left as it is.
            SimulatorNotAvailable(simData);

            Debug.Log(
                $"[{this}] Stopping session: {serialNumber}"
            );

            SendSessionBroadcast(
                sessionBroadcastData,
                MessageType.StopSession
            );
        }

        // ================================================================
        // Utilities
        // ================================================================

        public ushort GetNextAvailablePort()
        {
            // The index ^1 reads the last reserved port. Starting from 7777, calls return 7778,
            // then 7779, and so on. Ports are never released, so each call reserves a new one.
            var next = (ushort)(_reservedPorts[^1] + 1);
            _reservedPorts.Add(next);
            return next;
        }

        private string GetSession(SessionInfo sessionInfo)
        {
            // The session travels as a JSON string inside the binary payload, so adding a
            // SessionInfo field needs no change to the wire format.
            return JsonUtility.ToJson(sessionInfo);
        }
    }

    /// <summary>
    /// The wire payload for session commands; NetworkSerialize both writes and reads it.
    /// </summary>
    public class SessionBroadcastData : INetworkSerializable
    {
        public string hostIP = string.Empty;
        public ushort sessionPort;
        public string serialNumber = string.Empty;
        public string session = string.Empty;

        public void NetworkSerialize<T>(
            BufferSerializer<T> serializer
        )
        where T : IReaderWriter
        {
            // Fields are serialized in the order hostIP, sessionPort, serialNumber, session. A
            // receiver must read them in this same order.
            serializer.SerializeValue(
                ref hostIP
            );

            serializer.SerializeValue(
                ref sessionPort
            );

            serializer.SerializeValue(
                ref serialNumber
            );

            serializer.SerializeValue(
                ref session
            );
        }
    }

    /// <summary>
    /// The session settings, serialized by JsonUtility into SessionBroadcastData.session.
    /// StopSession sends a default instance, so these defaults, including Ip and Port, appear in
    /// stop messages.
    /// </summary>
    [Serializable]
    public class SessionInfo
    {
        public int spawnPoint;
        public string studentId = "";
        public string missionId = "";
        public string exerciseId = "";
        public string durationType = "";
        public string duration = "";
        public string connectionTime = "";
        public string scenery = "";
        public string dayTime = "";
        public string weatherType = "";
        public string weatherIntensity = "";
        public string trafficIntensity = "";
        public string vehicle = "";
        public string exerciseElements = "";
        public string Ip = "127.0.0.1";
        public ushort Port = 7778;
    }
}
