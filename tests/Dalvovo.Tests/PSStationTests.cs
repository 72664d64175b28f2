/*
 * Runs a PS station in a test world against a fake instructor on UDP port 7777 and checks the
 * session lifecycle it drives. InstructorPeer binds the port and decodes the station's broadcasts
 * on a background thread into a concurrent queue. It sends session messages in the same framing:
 * sender serial, one type byte, then a serialized payload. Station boots with the PS profile and a
 * chosen simulation type, reads the station's serial and waits for its first availability
 * broadcast. Tests then send start, join or stop messages and poll the world until the expected
 * scope, workflow state, screen text or broadcast appears.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.PS.Client.Core;
using Dalvovo.Application.PS.Core;
using Dalvovo.Application.PS.Host.Core;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Application.Services.GUI.Mvc;
using Dalvovo.Application.Services.Telematics;
using TMPro;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using VContainer;
using Xunit;
using Object = UnityEngine.Object;

namespace Dalvovo.Tests
{
    public class PSStationTests
    {
        /// <summary>
        /// The instructor's side of UDP 7777 on this machine: it sends the session messages as
        /// InstructorNetworkSync writes them and keeps the broadcasts of the station under test.
        /// </summary>
        private sealed class InstructorPeer : IDisposable
        {
            /// <summary>
            /// This is the loopback broadcast address, so messages reach every socket on this
            /// machine bound to port 7777. Any copy of the peer's own messages that comes back
            /// carries a type Read does not handle.
            /// </summary>
            private static readonly IPEndPoint _target = new IPEndPoint(IPAddress.Parse("127.255.255.255"), 7777);
            private readonly UdpClient _udp = new UdpClient();
            private readonly Thread _thread;
            /// <summary>
            /// The receive thread writes to this queue and the test thread reads from it, hence the
            /// concurrent queue. Each entry holds the message type, the sender serial and a text
            /// form of the payload.
            /// </summary>
            public readonly ConcurrentQueue<(MessageType type, string serial, string text)> Received = new ConcurrentQueue<(MessageType, string, string)>();

            public InstructorPeer()
            {
                // ReuseAddress is set before Bind so that another socket on this machine can also
                // bind port 7777.
                _udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                _udp.Client.Bind(new IPEndPoint(IPAddress.Any, 7777));
                _udp.EnableBroadcast = true;
                // The thread is a background thread, so it cannot keep the process alive. It ends
                // when Receive throws after Dispose closes the client.
                _thread = new Thread(Receive) { IsBackground = true };
                _thread.Start();
            }

            private void Receive()
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                while (true)
                {
                    byte[] datagram;
                    // Closing the client makes Receive throw one of these exceptions, which ends
                    // the loop without an error.
                    try { datagram = _udp.Receive(ref from); }
                    catch (SocketException) { return; }
                    catch (ObjectDisposedException) { return; }
                    // Other programs on this machine may use the port too: what is not read is left.
                    try { Read(datagram); }
                    catch (Exception) { }
                }
            }

            /// <summary>
            /// A datagram holds the sender serial (unpacked), one type byte, then a payload. Status
            /// messages carry PSBroadcastData, stored as "ip:port"; start and elapsed-time messages
            /// carry PSBroadcastParameters, whose Params string is kept. An entry is queued only
            /// when the payload repeats the header's type and sender. Other types are skipped, and
            /// a short or malformed datagram throws into Receive's catch.
            /// </summary>
            private void Read(byte[] datagram)
            {
                using var reader = new FastBufferReader(datagram, Allocator.Temp);
                reader.ReadValueSafe(out string sender, false);
                reader.ReadByteSafe(out byte type);
                switch ((MessageType)type)
                {
                    case MessageType.SimulatorAvailable:
                    case MessageType.SimulatorInSession:
                    case MessageType.SimulatorOutSession:
                        reader.ReadNetworkSerializable(out PSBroadcastData data);
                        if (data.Message == (MessageType)type && data.SerialNumber == sender)
                            Received.Enqueue((data.Message, data.SerialNumber, $"{data.Ip}:{data.Port}"));
                        break;
                    case MessageType.SimulationStart:
                    case MessageType.ElapsedTimeUpdate:
                        reader.ReadNetworkSerializable(out PSBroadcastParameters parameters);
                        if (parameters.Message == (MessageType)type && parameters.SerialNumber == sender)
                            Received.Enqueue((parameters.Message, parameters.SerialNumber, parameters.Params));
                        break;
                }
            }

            /// <summary>
            /// Mirrors Read's framing: the fixed sender serial, the type byte and a
            /// SessionBroadcastData addressed to the given simulator serial. With no session, as
            /// for StopSession, the IP is empty, the port is 0 and the JSON comes from a default
            /// SessionInfo.
            /// </summary>
            public void Send(MessageType type, string simulator, SessionInfo session = null)
            {
                var data = new SessionBroadcastData
                {
                    serialNumber = simulator,
                    hostIP = session?.Ip ?? "",
                    sessionPort = session?.Port ?? 0,
                    session = JsonUtility.ToJson(session ?? new SessionInfo()),
                };
                using var writer = new FastBufferWriter(1024, Allocator.Temp);
                writer.WriteValueSafe("SN-INSTRUCTOR", false);
                writer.WriteByteSafe((byte)type);
                writer.WriteValueSafe(data);
                var bytes = writer.ToArray();
                _udp.Send(bytes, bytes.Length, _target);
            }

            /// <summary>
            /// Enumerating a ConcurrentQueue works on a snapshot, so the receive thread can keep
            /// adding while this builds the list. The list keeps the messages from one serial in
            /// arrival order.
            /// </summary>
            public List<(MessageType type, string text)> From(string serial)
                => Received.Where(m => m.serial == serial).Select(m => (m.type, m.text)).ToList();

            public void Dispose() => _udp.Close();
        }

        /// <summary>
        /// One booted PS station plus its instructor peer for a single test. The constructor
        /// returns only after the station has announced itself, so each test starts with the
        /// station waiting for a session.
        /// </summary>
        private sealed class Station : IDisposable
        {
            /// <summary>
            /// Field initialisers run before the constructor body, so the peer is already listening
            /// when the world boots and the first availability broadcast is not missed.
            /// </summary>
            public readonly World World = new World();
            public readonly InstructorPeer Instructor = new InstructorPeer();
            public PSLifetimeScope Scope;
            public string Serial;

            public Station(string simulationType = "SIMULATION")
            {
                World.BehindLicence();
                World.SetProfile("PS");
                World.Write("configuration/application/ConfigurationInfo.xml",
                    $"<ConfigurationInfo><SimulationInfoType>{simulationType}</SimulationInfoType></ConfigurationInfo>");
                World.Boot();
                // The assignment inside the lambda keeps the scope found on the poll that
                // succeeds, so Resolve can use it later.
                Assert.True(World.Until(() => (Scope = Object.FindObjectOfType<PSLifetimeScope>()) != null));
                Serial = Resolve<ITelematicService>().GetSerialNumber();
                // This serial is used to filter every later check, so messages from other stations
                // on the port do not affect the test.
                Assert.True(World.Until(() => Has(MessageType.SimulatorAvailable)));
            }

            /// <summary>
            /// Resolves from the PS scope's container rather than the application's root container.
            /// </summary>
            public T Resolve<T>() => (T)Scope.Container.Resolve(typeof(T));
            public PSNetworkService Service => Object.FindObjectOfType<PSNetworkService>();
            public WorkflowState State => Resolve<IFlowManager>().CurrentState;
            public bool Has(MessageType type, string text = null) => Instructor.From(Serial).Any(m => m.type == type && (text == null || m.text == text));
            public int Count(MessageType type) => Instructor.From(Serial).Count(m => m.type == type);

            /// <summary>
            /// The simulator serial defaults to this station's own; passing another serial
            /// addresses a message the station should ignore.
            /// </summary>
            public void Send(MessageType type, SessionInfo session = null, string simulator = null) => Instructor.Send(type, simulator ?? Serial, session);

            public void Dispose()
            {
                Instructor.Dispose();
                World.Dispose();
            }
        }

        private static SessionInfo Session(string durationType = "FREE", string duration = "00", string connectionTime = "")
            => new SessionInfo { scenery = "City", studentId = "7", missionId = "3", vehicle = "Dragon8x8", durationType = durationType, duration = duration, connectionTime = connectionTime, Ip = "127.0.0.1", Port = 7778 };

        /// <summary>
        /// Returns null while no status screen exists, which tests use to tell that it has closed.
        /// Otherwise it returns the text of the Time/Value label, as in "00:00:02".
        /// </summary>
        private static string TimeShown => Object.FindObjectOfType<PSStatusScreenView>()?.transform.Find("Time/Value").GetComponent<TMP_Text>().text;

        [Fact]
        public void ThePSScopeAnnouncesTheSimulatorAndWaitsForASession()
        {
            using var station = new Station();

            Assert.True(station.World.Until(() => station.Count(MessageType.SimulatorAvailable) >= 2));
            Assert.True(station.Has(MessageType.SimulatorAvailable, "127.0.0.1:7777"));
            Assert.False(station.Resolve<IPSOrchestrator>().IsReady);
            Assert.Equal(SimulatorMode.Default, station.Resolve<ISessionManager>().SimulatorMode);
            Assert.Null(Object.FindObjectOfType<HostLifetimeScope>());
            Assert.Null(Object.FindObjectOfType<PSStatusScreenView>());
        }

        [Theory]
        [InlineData(MessageType.StartSession, SimulatorMode.Host, typeof(HostLifetimeScope))]
        [InlineData(MessageType.JoinSession, SimulatorMode.Client, typeof(ClientLifetimeScope))]
        public void ASessionForThisSimulatorOpensTheHostOrClientScope(MessageType message, SimulatorMode mode, Type scopeType)
        {
            using var station = new Station();
            var connected = new List<ulong>();
            station.Service.OnClientConnected += connected.Add;

            station.Send(message, Session());

            Assert.True(station.World.Until(() => Object.FindObjectOfType(scopeType) != null));
            Assert.Equal(mode, station.Resolve<ISessionManager>().SimulatorMode);
            Assert.Equal("City", station.Resolve<ISessionManager>().SimulatorInfo.Scenery);
            Assert.Equal("Dragon8x8", station.Resolve<ISessionManager>().SimulatorInfo.Vehicle);
            Assert.Equal(mode == SimulatorMode.Host, station.Service.IsHost);
            Assert.Equal(new[] { station.Service.LocalClientId }, connected);
            Assert.True(station.World.Until(() => station.Has(MessageType.SimulatorInSession, "127.0.0.1:7777")));
            // Exactly one host or client scope exists across both types, so a start or join never
            // opens both.
            Assert.Single(Object.FindObjectsOfType<HostLifetimeScope>().Cast<Object>().Concat(Object.FindObjectsOfType<ClientLifetimeScope>()));
        }

        /// <summary>Only a server may read the connected clients: a client shows none.</summary>
        [Theory]
        [InlineData(MessageType.StartSession, "Server", "1")]
        [InlineData(MessageType.JoinSession, "Client", "N/A")]
        public void CtrlHShowsTheNetworkStatusAndAgainHidesItWhileHAloneDoesNothing(MessageType message, string role, string clients)
        {
            using var station = new Station();
            station.Send(message, Session());
            Assert.True(station.World.Until(() => station.State == WorkflowState.Simulation));
            var status = station.Service.transform.Find("NetworkStatusHUD/Status");

            // H alone leaves the status hidden and each Ctrl+H toggles it. While shown, the text
            // starts with the role, a zero latency and the client count, then the server time, and
            // ends with a no-traffic line.
            SimulatedKeyboard.Hold(0.1f, KeyCode.H);
            station.World.Frames(10);
            Assert.False(status.gameObject.activeSelf);

            SimulatedKeyboard.Hold(0.1f, KeyCode.LeftControl, KeyCode.H);
            station.World.Frames(10);
            Assert.True(status.gameObject.activeSelf);
            var text = status.GetComponent<UnityEngine.UI.Text>().text;
            Assert.StartsWith($"{role}\nLatency: 0.00 ms\nConnected Clients: {clients}\nServer Time: ", text);
            Assert.EndsWith("\nNo traffic data available", text);

            SimulatedKeyboard.Hold(0.1f, KeyCode.LeftControl, KeyCode.H);
            station.World.Frames(10);
            Assert.False(status.gameObject.activeSelf);
        }

        [Fact]
        public void ASessionWhoseSceneryHasNoScenesShowsTheFailure()
        {
            using var station = new Station();
            var session = Session();
            session.scenery = "Desert";

            station.Send(MessageType.StartSession, session);

            // A scenery with no scenes, "Desert" here, stops loading with a popup naming it, and
            // the orchestrator never becomes ready.
            Assert.True(station.World.Until(() => Object.FindObjectsOfType<PopUp>().Any(p => p.message.text == "No scenes found for Desert")));
            Assert.False(station.Resolve<IPSOrchestrator>().IsReady);
        }

        [Fact]
        public void TheSessionsSceneryIsLoadedWithTheProgressBar()
        {
            using var station = new Station();
            var chunks = new List<string>();
            // The handler is removed in finally because onShowProgressBar is static and would
            // otherwise outlive this test.
            Action<Queue<string>> shown = queue => chunks.AddRange(queue);
            IProgressBarElement.onShowProgressBar += shown;
            try
            {
                station.Send(MessageType.StartSession, Session());

                Assert.True(station.World.Until(() => chunks.Count > 0));
                Assert.NotNull(Object.FindObjectOfType<SimpleProgressBar>());
                Assert.True(station.World.Until(() => station.Resolve<IPSOrchestrator>().IsReady));
            }
            finally
            {
                IProgressBarElement.onShowProgressBar -= shown;
            }

            // City's four chunk scenes are passed to the progress bar in this order and are all
            // loaded, while the active scene stays "Start". The bar is gone once loading ends.
            Assert.Equal(new[] { "City_oc.unity", "City_Terrain.unity", "City_Roads.unity", "City_lighting.unity" }, chunks);
            Assert.All(new[] { "City_oc", "City_Terrain", "City_Roads", "City_lighting" }, name => Assert.True(SceneManager.GetSceneByName(name).isLoaded));
            Assert.Equal("Start", SceneManager.GetActiveScene().name);
            Assert.True(station.World.Until(() => Object.FindObjectOfType<SimpleProgressBar>() == null));
        }

        [Fact]
        public void TheWorkflowReachesSimulationWithTheSessionScopeAndTheStartIsReportedInUtc()
        {
            using var station = new Station();
            var before = DateTime.UtcNow;

            station.Send(MessageType.StartSession, Session());

            Assert.True(station.World.Until(() => station.Has(MessageType.SimulationStart)));
            Assert.Equal(WorkflowState.Simulation, station.State);
            Assert.True(station.Resolve<IPSOrchestrator>().IsReady);
            var start = station.Instructor.From(station.Serial).First(m => m.type == MessageType.SimulationStart).text;
            // The start time is sent as a round-trip "o" string. RoundtripKind keeps a trailing Z
            // as DateTimeKind.Utc, and the value must fall between the UTC times read before
            // sending and after receiving.
            Assert.True(DateTime.TryParseExact(start, "o", null, DateTimeStyles.RoundtripKind, out var utc));
            Assert.Equal(DateTimeKind.Utc, utc.Kind);
            Assert.InRange(utc, before, DateTime.UtcNow);
        }

        [Fact]
        public void TheStatusScreenAndTheInstructorShowTheElapsedTime()
        {
            using var station = new Station();

            station.Send(MessageType.StartSession, Session());

            // The screen shows "00:00:02" while the instructor gets elapsed seconds as
            // current-culture float text, "1" and then "2".
            Assert.True(station.World.Until(() => TimeShown == "00:00:02"));
            Assert.True(station.World.Until(() => station.Has(MessageType.ElapsedTimeUpdate, 2f.ToString())));
            Assert.True(station.Has(MessageType.ElapsedTimeUpdate, 1f.ToString()));
        }

        [Fact]
        public void AStationJoiningARunningSessionCountsFromTheSessionsStart()
        {
            using var station = new Station();

            // A connectionTime 61 minutes in the past makes the joining station count from that
            // start, so its clock shows "01:01:xx" rather than starting from zero.
            station.Send(MessageType.JoinSession, Session(connectionTime: DateTime.UtcNow.AddMinutes(-61).ToString("o")));

            Assert.True(station.World.Until(() => TimeShown != null && TimeShown.StartsWith("01:01:")));
        }

        [Fact]
        public void ATimedSessionEndsWhenItsMinutesAreUp()
        {
            using var station = new Station();
            bool ended = false;
            station.Resolve<ISessionTimeManager>().OnSessionEnded += () => ended = true;

            station.Send(MessageType.StartSession, Session("TIMED", "01"));

            // A TIMED session with duration "01" lasts one minute. The screen reaches 00:00:59
            // without the end event, then OnSessionEnded fires and the screen stays at 00:01:00.
            Assert.True(station.World.Until(() => TimeShown == "00:00:59", 4000));
            Assert.False(ended);
            Assert.True(station.World.Until(() => ended, 100));
            Assert.Equal("00:01:00", TimeShown);
        }

        [Fact]
        public void StopSessionClosesTheScopeAndTheStationTakesTheNextSession()
        {
            using var station = new Station();
            var disconnected = new List<ulong>();
            station.Service.OnClientDisconnected += disconnected.Add;
            station.Send(MessageType.StartSession, Session());
            Assert.True(station.World.Until(() => station.State == WorkflowState.Simulation && TimeShown == "00:00:01"));
            // The count is taken before stopping, so that an availability broadcast sent after the
            // stop can be told apart from the earlier ones.
            int available = station.Count(MessageType.SimulatorAvailable);

            station.Send(MessageType.StopSession);

            Assert.True(station.World.Until(() => station.State == WorkflowState.ExitSimulation));
            Assert.True(station.World.Until(() => Object.FindObjectOfType<HostLifetimeScope>() == null
                                                  && !SceneManager.GetSceneByName("City_oc").isLoaded));
            Assert.Null(Object.FindObjectOfType<PSStatusScreenView>());
            Assert.Empty(Object.FindObjectsOfType<PopUp>());
            // The host's own client, id 0, is the only one reported disconnected.
            Assert.Equal(new ulong[] { 0 }, disconnected);
            Assert.True(station.World.Until(() => station.Has(MessageType.SimulatorOutSession)
                                                  && station.Count(MessageType.SimulatorAvailable) > available));
            Assert.False(station.Resolve<IPSOrchestrator>().IsReady);

            // The same station then takes a new session as a client. City_oc is loaded again and
            // the clock restarts from 00:00:01, so nothing from the host session carries over.
            station.Send(MessageType.JoinSession, Session());

            Assert.True(station.World.Until(() => Object.FindObjectOfType<ClientLifetimeScope>() != null && station.State == WorkflowState.Simulation));
            Assert.Equal(SimulatorMode.Client, station.Resolve<ISessionManager>().SimulatorMode);
            Assert.True(SceneManager.GetSceneByName("City_oc").isLoaded);
            Assert.True(station.World.Until(() => TimeShown == "00:00:01"));
        }

        /// <summary>
        /// The configured SimulationInfoType decides the state the client scope's FSM reaches:
        /// SIMULATION leads to "Simulation" and REPLAY leads to "Replay".
        /// </summary>
        [Theory]
        [InlineData("SIMULATION", "Simulation")]
        [InlineData("REPLAY", "Replay")]
        public void AClientSessionsFlowGraphReachesTheConfiguredSimulationType(string simulationType, string state)
        {
            using var station = new Station(simulationType);

            station.Send(MessageType.JoinSession, Session());

            Assert.True(station.World.Until(() => Object.FindObjectOfType<ClientLifetimeScope>() != null && station.State == WorkflowState.Simulation));
            var flow = (NodeCanvas.StateMachines.FSM)Object.FindObjectOfType<ClientLifetimeScope>().GetComponentInChildren<NodeCanvas.StateMachines.FSMOwner>().graph;
            Assert.True(station.World.Until(() => flow.currentStateName == state));
        }

        [Fact]
        public void ASessionStoppedWhileItLoadsClosesOnceItStarts()
        {
            using var station = new Station();

            // The stop arrives straight after the start, while the scenery may still be loading.
            // The station still ends in ExitSimulation, unloads and reports out of session, but
            // never reports a simulation start.
            station.Send(MessageType.StartSession, Session());
            station.Send(MessageType.StopSession);

            Assert.True(station.World.Until(() => station.State == WorkflowState.ExitSimulation));
            Assert.True(station.World.Until(() => Object.FindObjectOfType<HostLifetimeScope>() == null
                                                  && !SceneManager.GetSceneByName("City_oc").isLoaded));
            Assert.True(station.Has(MessageType.SimulatorOutSession));
            Assert.False(station.Has(MessageType.SimulationStart));
            Assert.False(station.Resolve<IPSOrchestrator>().IsReady);
        }

        [Fact]
        public void MessagesForAnotherSimulatorAreIgnored()
        {
            using var station = new Station();

            // A start for another serial changes nothing. After a real start, a stop for another
            // serial leaves the session running and sends no out-of-session broadcast.
            station.Send(MessageType.StartSession, Session(), "SN-SOMEONE-ELSE");
            station.World.Frames(50);
            Assert.Null(Object.FindObjectOfType<HostLifetimeScope>());
            Assert.Equal(SimulatorMode.Default, station.Resolve<ISessionManager>().SimulatorMode);

            station.Send(MessageType.StartSession, Session());
            Assert.True(station.World.Until(() => station.State == WorkflowState.Simulation));

            station.Send(MessageType.StopSession, null, "SN-SOMEONE-ELSE");
            station.World.Frames(50);
            Assert.Equal(WorkflowState.Simulation, station.State);
            Assert.NotNull(Object.FindObjectOfType<HostLifetimeScope>());
            Assert.False(station.Has(MessageType.SimulatorOutSession));
        }

        [Fact]
        public void AStartOrJoinDuringASessionAndAStopOutsideOneAreIgnored()
        {
            using var station = new Station();

            // A stop with no session running sends no out-of-session broadcast. During a host
            // session a join and a second start are dropped, leaving one host scope, no client
            // scope and a single in-session broadcast.
            station.Send(MessageType.StopSession);
            station.World.Frames(50);
            Assert.False(station.Has(MessageType.SimulatorOutSession));

            station.Send(MessageType.StartSession, Session());
            Assert.True(station.World.Until(() => station.State == WorkflowState.Simulation));
            station.Send(MessageType.JoinSession, Session());
            station.Send(MessageType.StartSession, Session());
            station.World.Frames(50);

            Assert.Equal(SimulatorMode.Host, station.Resolve<ISessionManager>().SimulatorMode);
            Assert.Single(Object.FindObjectsOfType<HostLifetimeScope>());
            Assert.Null(Object.FindObjectOfType<ClientLifetimeScope>());
            Assert.Equal(1, station.Count(MessageType.SimulatorInSession));
        }
    }
}
