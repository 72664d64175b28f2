/*
 * Runs the instructor missions screen end to end. Each test creates a SimulatorPeer, then an
 * InstructorStation, has the peer announce serials and waits until the station's network sync
 * lists them, because the forms only offer available simulators. It then drives widgets through
 * the station helpers and checks panel text and the session messages the peer collected. Arrivals
 * are awaited with the station's Until polling, while fixed runs of frames show that a message
 * does not arrive. The using declarations dispose the station before the peer.
 */
using System;
using System.IO;
using System.Linq;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.PI.Instructor.Core;
using Dalvovo.Application.PI.Instructor.Missions;
using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Managers.Mvc;
using Dalvovo.Application.Services.GUI.Mvc;
using Dalvovo.Application.Services.Telematics;
using SFB;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VContainer;
using Xunit;
using static Dalvovo.Tests.InstructorStation;
using Object = UnityEngine.Object;

namespace Dalvovo.Tests
{
    /// <summary>
    /// The instructor missions, one test per job of the missions screen, through the instructor
    /// scope opened from the PI start screen, with a simulator peer on this machine's loopback.
    /// </summary>
    public class InstructorTests
    {
        /// <summary>
        /// A fixed UTC start; tests compare it with connectionTime as its round-trip "o" string and
        /// with the mission's stored start time.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc);

        /// <summary>Simulators A and B announce themselves, and the instructor lists both.</summary>
        private static (string a, string b) TwoSimulators(SimulatorPeer peer, InstructorStation pi)
        {
            string a = peer.Serial("A"), b = peer.Serial("B");
            peer.Available(a);
            peer.Available(b);
            // Both serials must be listed before returning, since the form's simulator dropdowns
            // draw from the available simulators.
            Assert.True(pi.Until(() => pi.Sync.AvailableSimulators.Count(s => s.SerialNumber == a || s.SerialNumber == b) == 2));
            return (a, b);
        }

        [Fact]
        public void J1_EnteringShowsThePanelsOnTheirDisplaysAndTheMissionsStillRunning()
        {
            using var peer = new SimulatorPeer();
            using var pi = new InstructorStation();
            string a = peer.Serial("A");

            // Each panel targets its own display index; the tuple compares all three at once.
            Assert.Equal((1, 2, 0), (pi.Display("Control"), pi.Display("Settings"), pi.Display("Telemetry")));
            Assert.False(pi.Shown("AddMission") || pi.Shown("AddStudent"));
            Assert.Equal("Misiones", pi.Text("Control/Title"));
            Assert.Empty(pi.Cards);

            // A simulator must be listed as available before a form row can pick it.
            peer.Available(a);
            Assert.True(pi.Until(() => pi.Sync.AvailableSimulators.Any(s => s.SerialNumber == a)));
            pi.CreateMission("Ruta", (a, Ana));
            pi.Back();
            // Leaving waits until the start screen is back and the missions screen is gone.
            Assert.True(pi.Until(() => Object.FindObjectOfType<PIStartScreenView>() != null && pi.Screen == null));

            // Re-entering makes a new scope, yet the card is still there: the mission list is
            // static, and the station clears it only when the station is built.
            pi.Enter();
            Assert.Equal("Ruta", pi.Card("Ruta").MissionInfo.Name);
            Assert.Contains("Alumno: " + Ana, pi.Text("Control/MissionInfo"));
        }

        [Fact]
        public void J2_BackClosesTheOpenFormThenLeavesTheScope()
        {
            using var pi = new InstructorStation();
            var flow = pi.App.Resolve<IFlowRegistry>();

            pi.Click("Control/Missions/AddMission");
            Assert.True(pi.Shown("AddMission"));
            // The first Back only closes the open form; the settings panel stays shown and the
            // screen stays alive.
            pi.Back();
            Assert.False(pi.Shown("AddMission"));
            Assert.True(pi.Shown("Settings"));
            Assert.NotNull(pi.Screen);

            pi.Back();
            // Leaving the scope takes frames, so the scope, then the network service, are polled
            // until gone; after that the orchestrator is no longer ready and the start screen
            // remains.
            Assert.True(pi.Until(() => Object.FindObjectOfType<InstructorLifetimeScope>() == null));
            Assert.Null(pi.Screen);
            Assert.True(pi.Until(() => Object.FindObjectOfType<InstructorNetworkService>() == null));
            Assert.False(flow.IsOrchestratorReady(typeof(InstructorOrchestrator)));
            Assert.NotNull(Object.FindObjectOfType<PIStartScreenView>());
        }

        [Fact]
        public void J3_TheControlPanelOpensTheFormsAndShowsTheCurrentMission()
        {
            using var peer = new SimulatorPeer();
            using var pi = new InstructorStation();
            string a = peer.Serial("A");

            pi.Click("Control/AddStudent");
            // With no mission yet, the add-student button opens nothing.
            Assert.False(pi.Shown("AddStudent"));

            peer.Available(a);
            Assert.True(pi.Until(() => pi.Sync.AvailableSimulators.Any(s => s.SerialNumber == a)));
            var card = pi.CreateMission("Ruta", (a, Ana));
            // A mission with form defaults shows FreePractice mode, the first scenery and duration
            // 00, with one participant.
            Assert.Equal($"Id: {card.MissionInfo.Id}\nHost: {a}\nAlumno: {Ana}\nParticipantes: 1\nModo: FreePractice\nMap: City\nDuration: 00\n",
                pi.Text("Control/MissionInfo"));
            Assert.Equal(new[] { a }, pi.Rows("Control").Select(r => r.SimulatorID));
            // After a card is added, the AddMission button is the second child of the missions
            // list.
            Assert.Equal("AddMission", pi.Screen.transform.Find("Control/Missions").GetChild(1).name);

            pi.Click("Control/AddStudent");
            Assert.True(pi.Shown("AddStudent"));
            // The add-student panel opens on display 1, the same display as the control panel.
            Assert.Equal(1, pi.Display("AddStudent"));
        }

        /// <summary>A simulator waiting to join one mission is still free, so it may be in another.</summary>
        [Fact]
        public void J4_ACardMakesItsMissionCurrentOnBothPanels()
        {
            using var peer = new SimulatorPeer();
            using var pi = new InstructorStation();
            var (a, c) = TwoSimulators(peer, pi);
            string b = peer.Serial("B2");
            peer.Available(b);
            Assert.True(pi.Until(() => pi.Sync.AvailableSimulators.Any(s => s.SerialNumber == b)));
            var first = pi.CreateMission("Primera", (a, Ana), (b, Bo));
            var second = pi.CreateMission("Segunda", (c, Cris), (b, Dani));
            // The newest mission becomes the one shown on the settings panel.
            Assert.Equal("Segunda", pi.Text("Settings/Mission"));

            // Clicking the card's own Button switches the current mission; rows on both panels
            // list simulator then student in the mission's row order.
            first.GetComponent<Button>().onClick.Invoke();

            Assert.Contains("Alumno: " + Ana, pi.Text("Control/MissionInfo"));
            Assert.Equal("Primera", pi.Text("Settings/Mission"));
            string Rows(string panel) => string.Join(", ", pi.Rows(panel).Select(r => $"{r.SimulatorID} {r.transform.Find("Name").GetComponent<TMP_Text>().text}"));
            Assert.Equal($"{a} {Ana}, {b} {Bo}", Rows("Settings"));
            Assert.Equal($"{a} {Ana}, {b} {Bo}", Rows("Control"));

            // Switching back shows the second mission's pair, with the shared simulator now paired
            // with that mission's student.
            second.GetComponent<Button>().onClick.Invoke();
            Assert.Equal($"{c} {Cris}, {b} {Dani}", Rows("Settings"));
            Assert.Equal($"{c} {Cris}, {b} {Dani}", Rows("Control"));
        }

        [Fact]
        public void J5_TheFormRefusesThenCreatesAMissionAndStartsTheHostSession()
        {
            using var peer = new SimulatorPeer();
            using var pi = new InstructorStation();
            string a = peer.Serial("A"), b = peer.Serial("B");
            peer.Available(a);
            Assert.True(pi.Until(() => pi.Sync.AvailableSimulators.Any(s => s.SerialNumber == a)));

            pi.Click("Control/Missions/AddMission");
            // Scenery options follow the telematics sceneries in file order.
            Assert.Equal(new[] { "City", "Desert" }, Options(pi.Find<TMP_Dropdown>("AddMission/Scenery/Dropdown")));
            var host = pi.AddRow(a, Ana);
            Assert.DoesNotContain(b, Options(host.transform.Find("Simulator")));
            peer.Available(b);
            // The open row's simulator dropdown gains b once b announces itself, without reopening
            // the form.
            Assert.True(pi.Until(() => Options(host.transform.Find("Simulator")).Contains(b)));

            pi.Find<TMP_InputField>("AddMission/Name/Input").text = " ";
            pi.Click("AddMission/Save");
            // A blank name is refused with the generic invalid-input message.
            Assert.Equal("Inputs or dropdown are invalid", pi.Text("AddMission/Console"));

            pi.Find<TMP_InputField>("AddMission/Name/Input").text = "Ruta";
            var client = pi.AddRow(b, Bo);
            host.transform.Find("Host").GetComponent<Toggle>().isOn = false;
            pi.Click("AddMission/Save");
            // With the only host toggle off, Save is refused and no card is created.
            Assert.Equal("Debe haber al menos un host", pi.Text("AddMission/Console"));
            Assert.Empty(pi.Cards);

            host.transform.Find("Host").GetComponent<Toggle>().isOn = true;
            Choose(pi.Find<TMP_Dropdown>("AddMission/Scenery/Dropdown"), "Desert");
            // Only the client's vehicle changes; the host keeps the first vehicle, which
            // start.Info shows below.
            Choose(client.transform.Find("Vehicle").GetComponent<TMP_Dropdown>(), "CitroenC4");
            pi.Click("AddMission/Save");

            var card = pi.Card("Ruta");
            Assert.False(pi.Shown("AddMission"));
            Assert.Equal("Ruta", pi.Text("Settings/Mission"));
            Assert.Contains($"Host: {a}\nAlumno: {Ana}\nParticipantes: 2\n", pi.Text("Control/MissionInfo"));
            Assert.Equal(new[] { a, b }, pi.Rows("Settings").Select(r => r.SimulatorID));
            // Only the host gets StartSession when the mission is created; the client gets no
            // JoinSession until the host's simulation starts.
            Assert.True(pi.Until(() => peer.To(a, MessageType.StartSession).Count == 1));
            var start = peer.To(a, MessageType.StartSession)[0];
            Assert.Equal(("127.0.0.1", (ushort)7778), (start.HostIp, start.Port));
            // studentId is the MEMBER_ID of the host row's student in the telematics file.
            Assert.Equal("11", (string)start.Info["studentId"]);
            Assert.Equal(card.MissionInfo.Id.ToString(), (string)start.Info["missionId"]);
            // The default duration mode sends durationType FREE with duration 00, and
            // connectionTime stays empty while no start is known.
            Assert.Equal(("Desert", "FREE", "00", "Dragon8x8", ""), ((string)start.Info["scenery"], (string)start.Info["durationType"],
                (string)start.Info["duration"], (string)start.Info["vehicle"], (string)start.Info["connectionTime"]));
            // The spawn point the row keeps by default is 1.
            Assert.Equal(1, (int)start.Info["spawnPoint"]);
            Assert.Empty(peer.To(b, MessageType.JoinSession));
        }

        [Fact]
        public void J5_AnExerciseGivesTheMissionItsSceneryAndFileAndOneOnAnotherSceneryIsRefused()
        {
            using var peer = new SimulatorPeer();
            using var pi = new InstructorStation();
            string a = peer.Serial("A");
            peer.Available(a);
            Assert.True(pi.Until(() => pi.Sync.AvailableSimulators.Any(s => s.SerialNumber == a)));
            // Kept deep in the exercises folder, its path makes a long session message.
            var folder = Path.Combine(pi.World.DataPath, "StreamingAssets/tm/exercises",
                "Conduccion en ciudad con trafico denso y lluvia intensa para conductores profesionales", "Curso de invierno del segundo semestre");
            // The folder is made before any exercise file is written into it.
            Directory.CreateDirectory(folder);
            string Exercise(string name, string scenery)
            {
                var file = Path.Combine(folder, name + ".tm");
                // Each exercise file sets only its name, scenery, day time and weather, with no
                // elements.
                File.WriteAllText(file, $@"{{ ""exerciseInitialConfig"": {{ ""exerciseName"": ""{name}"", ""scenery"": ""{scenery}"", ""dayTime"": ""Night"",
                    ""weather"": ""Rain"", ""weatherIntensity"": ""High"" }}, ""exerciseElements"": {{ ""elementsList"": [] }} }}");
                return file;
            }
            pi.Click("Control/Missions/AddMission");
            // Loading an exercise is done with the mode set to Exercise.
            Choose(pi.Find<TMP_Dropdown>("AddMission/Mode/Dropdown"), "Exercise");

            // The file browser is given the path before LoadExercise is clicked.
            StandaloneFileBrowser.Answer(Exercise("Cumbres", "Mountain"));
            pi.Click("AddMission/LoadExercise");
            Assert.Equal("La escena 'Mountain' del ejercicio no está disponible.", pi.Text("AddMission/Console"));
            // An exercise on a scenery missing from the telematics sceneries is refused, and the
            // form's exercise name stays empty.
            Assert.Equal("", pi.Text("AddMission/Exercise/Name"));

            var path = Exercise("Dunas", "Desert");
            StandaloneFileBrowser.Answer(path);
            pi.Click("AddMission/LoadExercise");
            Assert.Equal("Dunas", pi.Text("AddMission/Exercise/Name"));
            pi.Find<TMP_InputField>("AddMission/Name/Input").text = "Dunas";
            pi.AddRow(a, Ana);
            pi.Click("AddMission/Save");

            Assert.True(pi.Until(() => peer.To(a, MessageType.StartSession).Count == 1));
            var start = peer.To(a, MessageType.StartSession)[0].Info;
            // The exercise's scenery replaces the form's, its file path travels as
            // exerciseElements, and its day time and weather go with it.
            Assert.Equal(("Desert", path, "Night", "Rain", "High"), ((string)start["scenery"], (string)start["exerciseElements"],
                (string)start["dayTime"], (string)start["weatherType"], (string)start["weatherIntensity"]));
        }

        [Fact]
        public void J5_TheFormsValidationRules()
        {
            using var peer = new SimulatorPeer();
            using var pi = new InstructorStation();
            string a = peer.Serial("A");
            pi.Click("Control/Missions/AddMission");

            pi.Click("AddMission/Students/AddRow/AddStudent");
            // With no available simulator, adding a row fails with a console message and adds
            // none, so Save then finds the form invalid.
            Assert.Equal("No hay estudiantes o simuladores disponibles.", pi.Text("AddMission/Console"));
            Assert.Empty(pi.FormRows);
            pi.Click("AddMission/Save");
            Assert.Equal("Inputs or dropdown are invalid", pi.Text("AddMission/Console"));

            peer.Available(a);
            Assert.True(pi.Until(() => pi.Sync.AvailableSimulators.Any(s => s.SerialNumber == a)));
            var row = pi.AddRow(a, Ana);
            // The first row added is made host.
            Assert.True(row.IsHost);
            pi.Click("AddMission/Students/AddRow/AddStudent");
            // The only available simulator is taken by the first row, so no free pair remains for
            // a second.
            Assert.Equal("No hay estudiantes o simuladores disponibles.", pi.Text("AddMission/Console"));

            // The duration input shows only in the timed mode.
            Assert.False(pi.Shown("AddMission/Duration"));
            Choose(pi.Find<TMP_Dropdown>("AddMission/DurationMode/Dropdown"), "Por tiempo");
            Assert.True(pi.Shown("AddMission/Duration"));
            var duration = pi.Find<TMP_InputField>("AddMission/Duration/Input");
            duration.text = "0";
            // Setting text does not raise onEndEdit, so it is raised by hand; ending the edit pads
            // the value to two digits, 0 to 00.
            duration.onEndEdit.Invoke(duration.text);
            Assert.Equal("00", duration.text);
            pi.Click("AddMission/Save");
            // A timed mission of zero minutes is refused.
            Assert.Equal("Duration time mode must have a minimum of one minute", pi.Text("AddMission/Console"));

            duration.text = "";
            pi.Click("AddMission/Save");
            // An empty duration is refused as invalid input.
            Assert.Equal("Inputs or dropdown are invalid", pi.Text("AddMission/Console"));

            duration.text = "5";
            duration.onEndEdit.Invoke(duration.text);
            var spawn = row.transform.Find("SpawnPoint").GetComponent<TMP_InputField>();
            spawn.text = "-3";
            spawn.onEndEdit.Invoke(spawn.text);
            // Ending the spawn edit turns -3 into 1.
            Assert.Equal("1", spawn.text);
            pi.Click("AddMission/Save");
            Assert.Equal("", pi.Text("AddMission/Console"));
            // No name was typed, yet the card is named Mission test; the timed mode stores TIMED
            // and the padded 05.
            Assert.Equal(("TIMED", "05"), (pi.Card("Mission test").MissionInfo.DurationType, pi.Card("Mission test").MissionInfo.Duration));
        }

        [Fact]
        public void J6_FinishOnTheSettingsPanelActsOnTheMissionShown()
        {
            using var peer = new SimulatorPeer();
            using var pi = new InstructorStation();
            var (a, c) = TwoSimulators(peer, pi);
            var first = pi.CreateMission("Primera", (a, Ana));
            var second = pi.CreateMission("Segunda", (c, Cris));
            // Each mission gets its own id.
            Assert.NotEqual(first.MissionInfo.Id, second.MissionInfo.Id);

            first.GetComponent<Button>().onClick.Invoke();
            // Finish on the settings panel acts on the mission made current by the first card's
            // click, not on the newest one.
            pi.Click("Settings/Finish");

            Assert.True(pi.Until(() => peer.To(a, MessageType.StopSession).Count == 1 && pi.Cards.Count == 1));
            Assert.Equal("Segunda", pi.Cards.Single().MissionInfo.Name);
            Assert.Empty(peer.To(c, MessageType.StopSession));
            Assert.Equal("", pi.Text("Settings/Mission"));
            // Only the first mission's host is stopped; its card goes and the settings panel
            // empties.
            Assert.Empty(pi.Rows("Settings"));
        }

        [Fact]
        public void J7_SelectingAStudentRowShowsTheStudentOnTheTelemetryPanel()
        {
            using var peer = new SimulatorPeer();
            using var pi = new InstructorStation();
            var (a, b) = TwoSimulators(peer, pi);
            pi.CreateMission("Ruta", (a, Ana), (b, Bo));
            Assert.Equal("", pi.Text("Telemetry/Student"));

            // Clicking a settings row fills the telemetry panel with that row's simulator,
            // student, default vehicle and spawn point 1.
            pi.Row("Settings", b).GetComponent<Button>().onClick.Invoke();

            Assert.Equal($"Simulator: {b}\nAlumno: {Bo}\nVehicle: Dragon8x8\nSpawn: 1\n", pi.Text("Telemetry/Student"));
        }

        [Fact]
        public void J8_AStudentAddedToTheCurrentMissionWaitsForTheStartOrJoinsAtOnce()
        {
            using var peer = new SimulatorPeer();
            using var pi = new InstructorStation();
            var (a, c) = TwoSimulators(peer, pi);
            string d = peer.Serial("D");
            pi.CreateMission("Ruta", (a, Ana));

            pi.Click("Control/AddStudent");
            // A student already in the mission is left out of the add-student choices.
            Assert.DoesNotContain(Ana, Options(pi.Find<TMP_Dropdown>("AddStudent/Student/Dropdown")));
            pi.AddStudent(c, Cris);
            Assert.False(pi.Shown("AddStudent"));
            Assert.Contains("Participantes: 2", pi.Text("Control/MissionInfo"));
            Assert.Equal(new[] { a, c }, pi.Rows("Settings").Select(r => r.SimulatorID));
            // Twenty frames without a JoinSession: before the host's start, an added student only
            // waits.
            pi.World.Frames(20);
            Assert.Empty(peer.To(c, MessageType.JoinSession));

            // The host's simulation start releases the waiting join.
            peer.SimulationStart(a, Start);
            Assert.True(pi.Until(() => peer.To(c, MessageType.JoinSession).Count == 1));

            peer.Available(d);
            Assert.True(pi.Until(() => pi.Sync.AvailableSimulators.Any(s => s.SerialNumber == d)));
            pi.Click("Settings/AddStudent");
            pi.AddStudent(d, Dani);
            // Once the mission has started, a student added from the settings panel joins at once.
            Assert.True(pi.Until(() => peer.To(d, MessageType.JoinSession).Count == 1));
            var join = peer.To(d, MessageType.JoinSession)[0];
            // The join carries the fourth student's MEMBER_ID, the host's start as connectionTime
            // and the host endpoint.
            Assert.Equal(("14", Start.ToString("o"), "127.0.0.1", (ushort)7778), ((string)join.Info["studentId"], (string)join.Info["connectionTime"], join.HostIp, join.Port));
        }

        [Fact]
        public void J9_TheHostsStartMakesTheOtherStudentsJoinOnce()
        {
            using var peer = new SimulatorPeer();
            using var pi = new InstructorStation();
            var (a, b) = TwoSimulators(peer, pi);
            var card = pi.CreateMission("Ruta", (a, Ana), (b, Bo));

            peer.SimulationStart(b, Start);
            pi.World.Frames(50);
            // A start reported by a client is ignored: fifty frames pass with no join.
            Assert.Empty(peer.To(b, MessageType.JoinSession));

            peer.SimulationStart(a, Start);
            Assert.True(pi.Until(() => peer.To(b, MessageType.JoinSession).Count == 1));
            var join = peer.To(b, MessageType.JoinSession)[0];
            Assert.Equal(("12", Start.ToString("o"), card.MissionInfo.Id.ToString()), ((string)join.Info["studentId"], (string)join.Info["connectionTime"], (string)join.Info["missionId"]));
            // The host's start is also kept as the mission's UTC start time.
            Assert.Equal(Start, card.MissionInfo.UtcStartTime);

            peer.SimulationStart(a, Start.AddMinutes(1));
            pi.World.Frames(50);
            // A later start from the host does not send the join again.
            Assert.Single(peer.To(b, MessageType.JoinSession));
        }

        [Fact]
        public void J10_FinishStopsTheClientsThenTheHostAndKeepsAnotherCurrentMission()
        {
            using var peer = new SimulatorPeer();
            using var pi = new InstructorStation();
            string a = peer.Serial("A"), b = peer.Serial("B"), c = peer.Serial("C");
            foreach (var s in new[] { a, b, c }) peer.Available(s);
            Assert.True(pi.Until(() => new[] { a, b, c }.All(x => pi.Sync.AvailableSimulators.Any(s => s.SerialNumber == x))));
            var first = pi.CreateMission("Primera", (a, Ana), (b, Bo));
            var second = pi.CreateMission("Segunda", (c, Cris));
            Assert.NotEqual(first.MissionInfo.Id, second.MissionInfo.Id);
            peer.SimulationStart(a, Start);
            peer.Elapsed(b, "3");
            // The host starts and b reports elapsed time, which puts b among the ready simulators.
            Assert.True(pi.Until(() => pi.Sync.ReadySimulators.Contains(b)));

            // The card's own Finish stops the clients first.
            first.transform.Find("Finish").GetComponent<Button>().onClick.Invoke();
            Assert.True(pi.Until(() => peer.To(b, MessageType.StopSession).Count == 1));
            pi.World.Frames(200);
            // Two hundred frames show the host is not stopped while b is still in session.
            Assert.Empty(peer.To(a, MessageType.StopSession));
            Assert.Equal(2, pi.Cards.Count);

            peer.OutSession(b);
            // Once b reports it is out of session, the host is stopped and the card removed.
            Assert.True(pi.Until(() => peer.To(a, MessageType.StopSession).Count == 1 && pi.Cards.Count == 1));
            var stop = peer.To(a, MessageType.StopSession)[0];
            // StopSession carries an empty host, port 0 and an empty studentId.
            Assert.Equal(("", (ushort)0, ""), (stop.HostIp, stop.Port, (string)stop.Info["studentId"]));
            Assert.Equal("Segunda", pi.Cards.Single().MissionInfo.Name);
            Assert.Contains("Alumno: " + Cris, pi.Text("Control/MissionInfo"));

            pi.Click("Control/AddStudent");
            // The remaining mission becomes current, so the add-student form opens again.
            Assert.True(pi.Shown("AddStudent"));
        }

        [Fact]
        public void J11_ElapsedTimesUpdateTheRows()
        {
            using var peer = new SimulatorPeer();
            using var pi = new InstructorStation();
            var (a, b) = TwoSimulators(peer, pi);
            pi.CreateMission("Ruta", (a, Ana), (b, Bo));
            // A row shows dashes until an elapsed time arrives.
            Assert.Equal("--:--:--", pi.Row("Control", a).transform.Find("Time").GetComponent<TMP_Text>().text);

            peer.Elapsed(a, "12");
            peer.Elapsed(b, "3725");

            string Time(string panel, string simulator) => pi.Row(panel, simulator).transform.Find("Time").GetComponent<TMP_Text>().text;
            Assert.True(pi.Until(() => Time("Control", b) == "01:02:05"));
            // Seconds format as hours, minutes and seconds on both panels: 12 gives 00:00:12, and
            // 3725 = 3600 + 120 + 5 gives 01:02:05.
            Assert.Equal(("00:00:12", "00:00:12", "01:02:05"), (Time("Control", a), Time("Settings", a), Time("Settings", b)));
        }

        [Fact]
        public void J11_SessionMessagesGoToTheBroadcastTargetOfTheSettings()
        {
            using var peer = new SimulatorPeer("127.0.0.2");
            // The peer binds a second loopback address and the station's BroadcastAddress setting
            // names it, so a StartSession arriving there shows session messages follow the
            // setting.
            using var pi = new InstructorStation(world => world.SetApplicationInfo("BroadcastAddress", "127.0.0.2"));
            string a = peer.Serial("A");
            peer.Available(a);
            Assert.True(pi.Until(() => pi.Sync.AvailableSimulators.Any(s => s.SerialNumber == a)));

            pi.CreateMission("Ruta", (a, Ana));

            Assert.True(pi.Until(() => peer.To(a, MessageType.StartSession).Count == 1));
        }

        [Fact]
        public void J12_StoppingAClientRowRemovesThatStudentAndItCanBeAddedAgain()
        {
            using var peer = new SimulatorPeer();
            using var pi = new InstructorStation();
            var (a, b) = TwoSimulators(peer, pi);
            var card = pi.CreateMission("Ruta", (a, Ana), (b, Bo));
            Assert.Equal("SIM", pi.Row("Control", a).transform.Find("Id").GetComponent<TMP_Text>().text.Substring(0, 3));
            // A row's Id starts with the serial's SIM prefix, and the host's ends with #HOST.
            Assert.EndsWith("#HOST", pi.Row("Control", a).transform.Find("Id").GetComponent<TMP_Text>().text);

            // Stopping a client row sends StopSession to that simulator only.
            pi.Row("Control", b).transform.Find("Stop").GetComponent<Button>().onClick.Invoke();

            Assert.True(pi.Until(() => peer.To(b, MessageType.StopSession).Count == 1));
            Assert.True(pi.Until(() => pi.Rows("Control").Count == 1 && pi.Rows("Settings").Count == 1));
            card.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(new[] { a }, pi.Rows("Control").Select(r => r.SimulatorID));
            // The stopped student is gone from the rows and from the mission's students; the host
            // is not stopped.
            Assert.Equal(new[] { a }, card.MissionInfo.Students.Select(s => s.Simulator));
            Assert.Empty(peer.To(a, MessageType.StopSession));

            // The stopped simulator must announce itself again before it can be picked.
            peer.Available(b);
            Assert.True(pi.Until(() => pi.Sync.AvailableSimulators.Any(s => s.SerialNumber == b)));
            pi.Click("Control/AddStudent");
            pi.AddStudent(b, Bo);

            Assert.Equal(new[] { a, b }, pi.Rows("Control").Select(r => r.SimulatorID));
            // The re-added student comes back after the host on both panels.
            Assert.Equal(new[] { a, b }, pi.Rows("Settings").Select(r => r.SimulatorID));
        }

        [Fact]
        public void J13_TheModelListsTheFreeSimulatorsExercisesAndSessions()
        {
            using var peer = new SimulatorPeer();
            string a = peer.Serial("A"), b = peer.Serial("B");
            // The serials passed become the telematics simulators list.
            using var pi = new InstructorStation(null, a, b);
            var controller = pi.Scope.Resolve<MissionsController>();
            System.Collections.Generic.List<Simulator> simulators = null;
            System.Collections.Generic.List<Exercise> exercises = null;
            System.Collections.Generic.List<Session> sessions = null;
            // Each listener keeps the last list its signal carries.
            SignalHub.GetSignal<UpdateSimulatorsSignal>().AddListener(list => simulators = list);
            SignalHub.GetSignal<UpdateExercisesSignal>().AddListener(list => exercises = list);
            SignalHub.GetSignal<UpdateSessionsSignal>().AddListener(list => sessions = list);
            peer.Available(a);
            Assert.True(pi.Until(() => pi.Sync.AvailableSimulators.Any(s => s.SerialNumber == a)));
            pi.CreateMission("Ruta", (a, Ana));

            controller.GetSimulators();
            controller.GetExercises();
            controller.GetSessions();

            // Only b is listed, since a is taken by a mission; exercises and sessions come from
            // the telematics file.
            Assert.Equal(new[] { b }, simulators.Select(s => s.SERIAL_NUMBER));
            Assert.Equal(new[] { "Parking" }, exercises.Select(e => e.NAME));
            Assert.Equal(new[] { "S1" }, sessions.Select(s => s.SESSION_ID));
        }
    }
}
