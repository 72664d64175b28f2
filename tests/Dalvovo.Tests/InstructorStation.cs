/*
 * Sets up an instructor station and a simulator network end for the instructor tests.
 * InstructorStation writes a telematics configuration into a fresh world, boots the app, waits for
 * the PI start screen and enters instructor mode; its helpers then find, click and read widgets by
 * path under the missions screen and drive the mission and add-student forms. SimulatorPeer is a
 * UDP endpoint that decodes session messages addressed to its own serials into a queue on a
 * background task and encodes availability, out-of-session, start and elapsed-time messages. Tests
 * create a peer, build a station, let the peer announce serials, then drive the screen and poll
 * the peer's queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.PI.Instructor.Core;
using Dalvovo.Application.PI.Instructor.Missions;
using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Application.Services.GUI.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VContainer;
using VContainer.Unity;
using Xunit;
using Object = UnityEngine.Object;

namespace Dalvovo.Tests
{
    /// <summary>
    /// A PI station behind the licence check, entered in instructor mode from its start screen,
    /// with the widgets of the missions screen at hand.
    /// </summary>
    internal sealed class InstructorStation : IDisposable
    {
        /// <summary>
        /// Full names made from each student's NAME and LAST_NAME; tests pick them in dropdowns and
        /// match them in panel text.
        /// </summary>
        public const string Ana = "Ana Gil", Bo = "Bo Ruiz", Cris = "Cris Paz", Dani = "Dani Sol";

        public readonly World World = new World();
        /// <summary>
        /// The root container of the booted scene, used for app-wide services such as the flow
        /// registry.
        /// </summary>
        public readonly IObjectResolver App;
        /// <summary>
        /// Replaced on every Enter, since each entry finds a new instructor scope.
        /// </summary>
        public IObjectResolver Scope { get; private set; }

        /// <summary>The telematics list the students and sceneries below and the simulators given.</summary>
        public InstructorStation(Action<World> configure = null, params string[] simulators)
        {
            // The mission list outlives the screen by design (it is static); each station starts
            // as a new program does, with none.
            ((List<Mission>)typeof(MissionsModel).GetField("_missions", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            // Simulators is built from the serials passed, one object with only SERIAL_NUMBER
            // each, joined by commas; two serials x and y give two entries, and none gives an
            // empty array. The MEMBER_ID values are what later session messages carry as
            // studentId.
            World.Write("configuration/application/TelematicInfo.json", @"{ ""Debug"": true,
                ""SimInfo"": { ""HWID"": ""HW-TEST"", ""CustomerSn"": ""C-TEST"" },
                ""Students"": [ { ""MEMBER_ID"": ""11"", ""NAME"": ""Ana"", ""LAST_NAME"": ""Gil"" },
                    { ""MEMBER_ID"": ""12"", ""NAME"": ""Bo"", ""LAST_NAME"": ""Ruiz"" },
                    { ""MEMBER_ID"": ""13"", ""NAME"": ""Cris"", ""LAST_NAME"": ""Paz"" },
                    { ""MEMBER_ID"": ""14"", ""NAME"": ""Dani"", ""LAST_NAME"": ""Sol"" } ],
                ""Sceneries"": [ { ""ID"": ""1"", ""NAME"": ""City"" }, { ""ID"": ""2"", ""NAME"": ""Desert"" } ],
                ""Vehicles"": [ { ""ID"": ""1"", ""NAME"": ""Dragon8x8"" }, { ""ID"": ""2"", ""NAME"": ""CitroenC4"" } ],
                ""Simulators"": [ " + string.Join(", ", simulators.Select(s => $@"{{ ""SERIAL_NUMBER"": ""{s}"" }}")) + @" ],
                ""Exercises"": [ { ""EXERCISE_ID"": ""E1"", ""NAME"": ""Parking"" } ],
                ""Sessions"": [ { ""SESSION_ID"": ""S1"", ""MISSION_ID"": ""7"" } ] }");
            // Runs after the telematics file is written and before boot, so it can add application
            // settings such as the broadcast address.
            configure?.Invoke(World);
            App = World.Boot().GetComponent<LifetimeScope>().Container;
            // The Instructor button only exists on the start screen view, so the constructor waits
            // for that view; a timeout fails the test here.
            Assert.True(World.Until(() => Object.FindObjectOfType<PIStartScreenView>() != null));
            Enter();
        }

        /// <summary>Presses Instructor on the PI start screen and waits for the missions screen.</summary>
        public void Enter()
        {
            Object.FindObjectOfType<PIStartScreenView>().transform.Find("Instructor").GetComponent<Button>().onClick.Invoke();
            // The instructor scope is looked up only after the flow registry reports the
            // instructor orchestrator ready.
            Assert.True(World.Until(() => App.Resolve<IFlowRegistry>().IsOrchestratorReady(typeof(InstructorOrchestrator))));
            Scope = Object.FindObjectOfType<InstructorLifetimeScope>().Container;
        }

        /// <summary>
        /// Looked up on every access, so it reads null once the screen is gone; tests use that to
        /// see the scope closed.
        /// </summary>
        public MissionsCanvasMediator Screen => Object.FindObjectOfType<MissionsCanvasMediator>();
        /// <summary>
        /// Resolved from the current Scope on each access, so it follows the latest Enter.
        /// </summary>
        public InstructorNetworkSync Sync => Scope.Resolve<IInstructorNetworkService>().InstructorNetworkSync;

        /// <summary>
        /// Paths are relative to the missions screen; a wrong path makes Find return null and the
        /// GetComponent call throw.
        /// </summary>
        public T Find<T>(string path) where T : Component => Screen.transform.Find(path).GetComponent<T>();
        public bool Shown(string path) => Screen.transform.Find(path).gameObject.activeInHierarchy;
        public void Click(string path) => Find<Button>(path).onClick.Invoke();
        public string Text(string path) => Find<TMP_Text>(path).text;
        /// <summary>
        /// The display index the panel's canvas renders to.
        /// </summary>
        public int Display(string path) => Find<Canvas>(path).targetDisplay;
        /// <summary>
        /// The back button lives on the navigation view, outside the missions screen.
        /// </summary>
        public void Back() => Object.FindObjectOfType<NavigationView>().transform.Find("Bar/Back").GetComponent<Button>().onClick.Invoke();

        /// <summary>Runs frames until the condition holds, for about ten seconds at most.</summary>
        public bool Until(Func<bool> condition) => World.Until(condition, 8000);

        /// <summary>
        /// Cards in hierarchy order; GetComponentsInChildren without arguments skips inactive
        /// objects.
        /// </summary>
        public List<MissionView> Cards => Screen.transform.Find("Control/Missions").GetComponentsInChildren<MissionView>().ToList();
        /// <summary>
        /// Single throws when no card or more than one card carries the name.
        /// </summary>
        public MissionView Card(string name) => Cards.Single(c => c.MissionInfo.Name == name);
        public List<StudentView> Rows(string panel) => Screen.transform.Find(panel + "/Students").GetComponentsInChildren<StudentView>().ToList();
        public StudentView Row(string panel, string simulator) => Rows(panel).Single(r => r.SimulatorID == simulator);
        public List<SelectStudentView> FormRows => Screen.transform.Find("AddMission/Students").GetComponentsInChildren<SelectStudentView>().ToList();

        public static void Choose(TMP_Dropdown dropdown, string option)
        {
            // Matches option text exactly; on no match the assertion message lists every option
            // present.
            int index = dropdown.options.FindIndex(o => o.text == option);
            Assert.True(index >= 0, $"{option} is not among {string.Join(", ", dropdown.options.Select(o => o.text))}");
            // Setting value on a TMP_Dropdown also raises its onValueChanged, so the screen reacts
            // as to a user pick.
            dropdown.value = index;
        }

        public static List<string> Options(Component dropdown)
            => dropdown.GetComponent<TMP_Dropdown>().options.Select(o => o.text).ToList();

        /// <summary>Adds a student row to the open form and picks its simulator and student.</summary>
        public SelectStudentView AddRow(string simulator, string student)
        {
            Click("AddMission/Students/AddRow/AddStudent");
            // The new row is taken as the last one, which holds while the form appends rows at the
            // end.
            var row = FormRows.Last();
            Choose(row.transform.Find("Simulator").GetComponent<TMP_Dropdown>(), simulator);
            Choose(row.transform.Find("Student").GetComponent<TMP_Dropdown>(), student);
            return row;
        }

        /// <summary>Fills the form with the rows given, the first one host, and saves it.</summary>
        public MissionView CreateMission(string name, params (string simulator, string student)[] rows)
        {
            Click("Control/Missions/AddMission");
            Find<TMP_InputField>("AddMission/Name/Input").text = name;
            // Rows are added in the order given, so the first pair takes the row that becomes
            // host.
            foreach (var (simulator, student) in rows) AddRow(simulator, student);
            Click("AddMission/Save");
            // An empty console after Save means the form accepted the mission, and a card with
            // this name must then exist.
            Assert.Equal("", Text("AddMission/Console"));
            return Card(name);
        }

        /// <summary>Picks a simulator, student and vehicle on the add-student panel and adds them.</summary>
        public void AddStudent(string simulator, string student)
        {
            Choose(Find<TMP_Dropdown>("AddStudent/Simulator/Dropdown"), simulator);
            Choose(Find<TMP_Dropdown>("AddStudent/Student/Dropdown"), student);
            Click("AddStudent/Add");
        }

        public void Dispose() => World.Dispose();
    }

    /// <summary>
    /// A simulator station's network end, written from the messages' layout: it listens on the
    /// stations' port of this machine, keeps the session messages sent to its simulators, and
    /// broadcasts their availability, start and elapsed time on the loopback broadcast address.
    /// </summary>
    internal sealed class SimulatorPeer : IDisposable
    {
        /// <summary>
        /// One decoded session message: type, host IP and port, target simulator serial and the
        /// session JSON.
        /// </summary>
        public sealed record Session(MessageType Type, string HostIp, ushort Port, string Simulator, JObject Info);

        private readonly UdpClient _udp = new UdpClient();
        private readonly IPEndPoint _target;
        /// <summary>
        /// Six hex digits of a new GUID make this peer's serials unlike any other peer's, and Read
        /// keeps only messages for serials with this prefix.
        /// </summary>
        private readonly string _prefix = "SIM-" + Guid.NewGuid().ToString("N").Substring(0, 6) + "-";
        /// <summary>
        /// Filled by the listen task and read from the test thread, hence a concurrent queue.
        /// </summary>
        public readonly ConcurrentQueue<Session> Received = new ConcurrentQueue<Session>();

        public SimulatorPeer(string bindAddress = "0.0.0.0")
        {
            // ReuseAddress is set before Bind so several sockets of this machine can bind the same
            // port.
            _udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _udp.Client.Bind(new IPEndPoint(IPAddress.Parse(bindAddress), 7777));
            _udp.EnableBroadcast = true;
            // Outgoing messages go to the loopback broadcast on port 7777 whatever address the
            // peer is bound to.
            _target = new IPEndPoint(IPAddress.Parse("127.255.255.255"), 7777);
            // Not awaited: the loop runs until Dispose closes the socket.
            Task.Run(Listen);
        }

        /// <summary>A serial number of this peer's, unlike any other test's.</summary>
        public string Serial(string name) => _prefix + name;

        private async Task Listen()
        {
            try
            {
                while (true)
                {
                    var result = await _udp.ReceiveAsync();
                    // Other stations of this machine may talk on the same port.
                    try { Read(result.Buffer); } catch (EndOfStreamException) { } catch (ArgumentException) { }
                }
            }
            catch (ObjectDisposedException) { }
            catch (SocketException) { }
        }

        private void Read(byte[] bytes)
        {
            // Layout read: sender string, type byte, then host string, UInt16 port, simulator
            // string and session JSON string.
            using var reader = new BinaryReader(new MemoryStream(bytes));
            // The sender is read only to move past it.
            ReadString(reader);
            var type = (MessageType)reader.ReadByte();
            // Only types up to StopSession in the enum's order are decoded; later types are
            // dropped.
            if (type > MessageType.StopSession) return;
            var host = ReadString(reader);
            var port = reader.ReadUInt16();
            var simulator = ReadString(reader);
            var session = ReadString(reader);
            // DateParseHandling.None keeps date-like fields such as connectionTime as the raw
            // strings the tests compare.
            if (simulator.StartsWith(_prefix))
                Received.Enqueue(new Session(type, host, port, simulator,
                    JObject.Load(new JsonTextReader(new StringReader(session)) { DateParseHandling = DateParseHandling.None })));
        }

        /// <summary>
        /// A string is a UInt32 character count followed by two UTF-16 bytes per character, so a
        /// count of 2 reads 4 bytes; a buffer ending early makes ReadUInt32 throw
        /// EndOfStreamException, and ReadBytes returns only the bytes left.
        /// </summary>
        private static string ReadString(BinaryReader reader)
            => Encoding.Unicode.GetString(reader.ReadBytes((int)reader.ReadUInt32() * 2));

        private static void Write(BinaryWriter writer, string text)
        {
            // Length counts UTF-16 code units, matching the two bytes per unit that GetBytes
            // writes.
            writer.Write((uint)text.Length);
            writer.Write(Encoding.Unicode.GetBytes(text));
        }

        public List<Session> To(string simulator, MessageType type)
            => Received.Where(s => s.Simulator == simulator && s.Type == type).ToList();

        public void Available(string simulator) => Simulator(simulator, MessageType.SimulatorAvailable);
        public void OutSession(string simulator) => Simulator(simulator, MessageType.SimulatorOutSession);
        public void SimulationStart(string simulator, DateTime utc) => Parameters(simulator, MessageType.SimulationStart, utc.ToString("o"));
        public void Elapsed(string simulator, string seconds) => Parameters(simulator, MessageType.ElapsedTimeUpdate, seconds);

        /// <summary>
        /// Availability body: address string, port 7777, the serial, then the type again as a
        /// 32-bit int.
        /// </summary>
        private void Simulator(string simulator, MessageType type) => Send(simulator, type, w =>
        {
            Write(w, "127.0.0.1");
            w.Write((ushort)7777);
            Write(w, simulator);
            w.Write((int)type);
        });

        /// <summary>
        /// Parameter body: the serial, a parameter string (a round-trip UTC time or seconds), then
        /// the type again as a 32-bit int.
        /// </summary>
        private void Parameters(string simulator, MessageType type, string parameters) => Send(simulator, type, w =>
        {
            Write(w, simulator);
            Write(w, parameters);
            w.Write((int)type);
        });

        /// <summary>
        /// Every outgoing message starts with the sender string and the type as one byte, the same
        /// first two fields Read expects.
        /// </summary>
        private void Send(string sender, MessageType type, Action<BinaryWriter> body)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            Write(writer, sender);
            writer.Write((byte)type);
            body(writer);
            writer.Flush();
            // The length is taken after Flush so the whole body is sent.
            _udp.Send(stream.ToArray(), (int)stream.Length, _target);
        }

        public void Dispose() => _udp.Dispose();
    }
}
