/*
 * Records a PS host session's vehicle and a spawned probe into a replay file, then plays that file
 * back on a PI station and checks each replayed frame against what was recorded. RecordDrive
 * drives a HostSession while a FixedUpdate hook captures a Frame for every recorded physics step.
 * PIStation writes the returned bytes and a ReplayInfo.xml naming them into a fresh World and
 * boots it, and OpenReplay enters the replay scope. Shown reads the replayed objects into the same
 * Frame record, so AssertShows can compare a recorded frame with a replayed one by value. Further
 * tests cover the file header, per-recording frame counts, the folder size and time limits, the
 * registry lookup and ReplayFileManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.PI.Replay.Core;
using Dalvovo.Application.PI.Replay.Mvc;
using Dalvovo.Application.PI.Replay.Services;
using Dalvovo.Application.PS.Core;
using Dalvovo.Application.PS.Host.Core;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.GUI;
using Dalvovo.Application.Services.GUI.Mvc;
using Dalvovo.Application.Services.Telematics;
using Rewired;
using TMPro;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using VContainer;
using VContainer.Unity;
using Xunit;
using Object = UnityEngine.Object;

namespace Dalvovo.Tests
{
    /// <summary>The parts a replay probe carries: every vehicle value a recorder reads.</summary>
    public class ProbeParts : MonoBehaviour, IGeolocalization, IInclination, IDirectionalVelocityComponent, ITurret
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public string FormattedLastUpdateTime { get; set; } = "";
        public double Pitch { get; set; }
        public double Roll { get; set; }
        public double Yaw { get; set; }
        public double EastFrameVelocity { get; set; }
        public double NorthFrameVelocity { get; set; }
        public double DownFrameVelocity { get; set; }
        public double HeadingPosition { get; set; }
        public float Azimuth { get; private set; }
        public float Elevation { get; private set; }
        /// <summary>
        /// CrossElevation is fixed at 0, so it is not part of a Frame.
        /// </summary>
        public float CrossElevation => 0f;
        /// <summary>
        /// Azimuth and Elevation have private setters, so this sets both at once; note the argument
        /// order puts elevation first.
        /// </summary>
        public void SetRotation(float elevation, float azimuth) => (Elevation, Azimuth) = (elevation, azimuth);
    }

    /// <summary>
    /// Recording on a PS station's host session and playing the file back in the PI station's
    /// replay mode. The recordings go where the code puts them, next to the data folder.
    /// </summary>
    public class ReplayTests
    {
        /// <summary>
        /// RegistrableIdentity puts the probe in the Replay registry under the guid "probe", which
        /// the registry test looks up; ProbeParts supplies the values the recorders read.
        /// </summary>
        private const string Probe = @"{ ""name"": ""Probe"", ""components"": [
            { ""type"": ""Dalvovo.Application.PI.Replay.Services.RegistrableIdentity"", ""_guid"": ""probe"", ""_registryTypes"": [ ""Replay"" ] },
            { ""type"": ""UnityEngine.Rigidbody"" },
            { ""type"": ""Dalvovo.Application.PS.Services.ConfigurableVehicle"" },
            { ""type"": ""Dalvovo.Application.PS.Services.VehicleGraphics"" },
            { ""type"": ""Dalvovo.Tests.ProbeParts"" } ] }";

        /// <summary>What one frame shows: the vehicle's graphic pose, and the probe's values when it is there.</summary>
        private sealed record Frame(Vector3 Vehicle, Quaternion VehicleRotation, Vector3? Probe = null, bool Shown = false,
            Vector3 Velocity = default, Vector3 Spin = default, double Latitude = 0, string Time = null, double Pitch = 0,
            double East = 0, float Elevation = 0, float Azimuth = 0, float Speed = 0);

        private static void WriteProbe(World world)
        {
            // The prefab goes under the world's data folder, where both the PS and the PI station
            // load "Prefabs/Test/Probe" from.
            Directory.CreateDirectory(Path.Combine(world.DataPath, "Prefabs/Test"));
            world.Write("Prefabs/Test/Probe.prefab.json", Probe);
        }

        /// <summary>
        /// Sets one child of ReplaySettings in ProductInfo.xml; HostSession calls it through
        /// configure, before the session starts.
        /// </summary>
        private static void SetProduct(World world, string element, string value)
        {
            var path = Path.Combine(world.DataPath, "configuration/application/ProductInfo.xml");
            var xml = XDocument.Load(path);
            xml.Root.Element("ReplaySettings").Element(element).Value = value;
            xml.Save(path);
        }

        /// <summary>A PS station behind the licence check running a host session of the Dragon8x8.</summary>
        private sealed class HostSession : IDisposable
        {
            public readonly World World = new World();
            public readonly IObjectResolver Host;
            public readonly string Folder;
            private readonly string[] _before;

            public HostSession(Action<World> configure = null)
            {
                // Replays sits beside the data folder, not inside it.
                Folder = Path.Combine(Path.GetDirectoryName(World.DataPath), "Replays");
                // The snapshot is taken before the session runs, so New lists only files added
                // since and Dispose deletes only those; anything put in the folder later, such as
                // the size test's filler, also counts as new.
                _before = Recordings();
                World.BehindLicence();
                World.SetProfile("PS");
                WriteProbe(World);
                // configure runs after the probe is written and before RunPSSession, so its edits
                // to the data folder are in place when the session starts.
                configure?.Invoke(World);
                Host = World.RunPSSession(new SessionInfo { scenery = "City", vehicle = "Dragon8x8", durationType = "FREE", duration = "00" });
            }

            public IRecordService Record => Host.Resolve<IRecordService>();
            public Transform Vehicle => Host.Resolve<IVehicleService>().Vehicle.PlayerTransform;
            /// <summary>
            /// The graphic piece's transform is what a Frame records as the vehicle pose, and the
            /// replay shows it as the object named "Graphic".
            /// </summary>
            public Transform VehicleGraphic => Host.Resolve<IVehicleService>().Vehicle.MainVehicle.GetComponentByPiece<VehicleGraphics>(PieceType.GRAPHIC).transform;

            /// <summary>
            /// Before the first recording the folder may not exist, so an empty array is returned
            /// instead of calling GetFiles.
            /// </summary>
            public string[] Recordings() => Directory.Exists(Folder) ? Directory.GetFiles(Folder, "Replay_*.bin") : new string[0];
            public string[] New => Recordings().Except(_before).ToArray();

            /// <summary>Presses the action as a device mapped to it would, for one frame.</summary>
            public void Press(int action)
            {
                SimulatedInput.Press(action, 0f);
                // Two frames pass so the action has been handled before the caller asserts on its
                // effect.
                World.Frames(2);
            }

            /// <summary>Stops the recording and waits for its file; returns the file's bytes.</summary>
            public byte[] Stop(int count)
            {
                Press(RewiredActions.Record.StopRecord);
                Assert.False(Record.IsRecording);
                // count is the total of new files and save logs since construction, not for this
                // stop alone, which is why a second recording stops with 2; waiting for the log as
                // well as the file means the bytes are read only once the save is reported.
                Assert.True(World.Until(() => New.Length == count && Logged(count)));
                // Of several new files, the lexically last name is returned.
                return File.ReadAllBytes(New.OrderBy(f => f).Last());
            }

            /// <summary>
            /// Counts every captured log containing the save message over the whole session.
            /// </summary>
            private bool Logged(int count) => World.Logs.Count(l => l.text.Contains("Replay file saved successfully")) == count;

            /// <summary>
            /// SingleOrDefault gives null when no pop-up has the title and throws if more than one
            /// does.
            /// </summary>
            public PopUp PopUp(string title) => Object.FindObjectsOfType<PopUp>().SingleOrDefault(p => p.title.text == title);

            public void Dispose()
            {
                World.Dispose();
                // Only files absent at construction are deleted, so recordings made outside the
                // test are left alone.
                foreach (var file in New) File.Delete(file);
            }
        }

        /// <summary>
        /// Records the host session while the vehicle drives and, from the sixth frame, a probe
        /// spawned through the instantiate service changes every value a recorder reads. Returns
        /// the file and what each recorded frame showed, as the recording saw it.
        /// </summary>
        private static (byte[] file, Dictionary<int, Frame> frames) RecordDrive(int drivenFrames = 20)
        {
            // The host and its world are disposed when RecordDrive returns, after the file's bytes
            // have been read.
            using var host = new HostSession();
            var frames = new Dictionary<int, Frame>();
            GameObject probe = null;
            // Capture runs on every fixed update; frames are numbered from 1 in step order, the
            // numbering the replay reports through OnProgress.
            void Capture()
            {
                // Steps before StartRecord takes effect are skipped, so frame 1 is the first
                // recorded step.
                if (!host.Record.IsRecording) return;
                var graphic = host.VehicleGraphic;
                var frame = new Frame(graphic.position, graphic.rotation);
                // probe stays null until the instantiate service's callback assigns it, so early
                // frames carry no probe values.
                if (probe != null)
                {
                    var parts = probe.GetComponent<ProbeParts>();
                    var body = probe.GetComponent<Rigidbody>();
                    frame = frame with
                    {
                        Probe = probe.transform.position, Shown = probe.activeSelf, Velocity = body.velocity, Spin = body.angularVelocity,
                        Latitude = parts.Latitude, Time = parts.FormattedLastUpdateTime, Pitch = parts.Pitch, East = parts.EastFrameVelocity,
                        Elevation = parts.Elevation, Azimuth = parts.Azimuth,
                    };
                }
                frames[frames.Count + 1] = frame;
            }

            // The hook is added before recording starts so no recorded step is missed.
            EngineLoop.FixedUpdate.Add(Capture);
            host.Press(RewiredActions.Record.StartRecord);
            Assert.True(host.Record.IsRecording);
            for (int k = 1; k <= drivenFrames; k++)
            {
                // Step k puts the vehicle at (k, 0, 2k) with a yaw of 10k degrees, e.g. k = 3
                // gives (3, 0, 6) at 30 degrees, so every frame's pose differs.
                host.Vehicle.SetPositionAndRotation(new Vector3(k, 0, 2 * k), Quaternion.Euler(0, 10 * k, 0));
                // The probe is spawned once, at step 6, through the host's instantiate service.
                if (k == 6)
                    host.Host.Resolve<IInstantiateService>().Create((GameObject)AssetFiles.Load("Prefabs/Test/Probe"), go => probe = go);
                if (probe != null)
                {
                    // Every probe value is derived from k, e.g. k = 7 gives position (-7, 1, 0),
                    // velocity (7, 0, 0), latitude 7, time "t7", elevation 7 and azimuth 14, so a
                    // replay showing the wrong frame fails.
                    probe.transform.position = new Vector3(-k, 1, 0);
                    // With 20 driven steps the probe is inactive for k = 18, 19 and 20, giving the
                    // hidden frames the first test looks for.
                    probe.SetActive(k < drivenFrames - 2);
                    var body = probe.GetComponent<Rigidbody>();
                    body.velocity = new Vector3(k, 0, 0);
                    body.angularVelocity = new Vector3(0, k, 0);
                    var parts = probe.GetComponent<ProbeParts>();
                    (parts.Latitude, parts.Longitude, parts.Altitude, parts.FormattedLastUpdateTime) = (k, 2 * k, 3 * k, $"t{k}");
                    (parts.Pitch, parts.Roll, parts.Yaw) = (k, -k, 2 * k);
                    (parts.EastFrameVelocity, parts.NorthFrameVelocity, parts.DownFrameVelocity, parts.HeadingPosition) = (k, -k, 0.5 * k, 10 * k);
                    parts.SetRotation(k, 2 * k);
                }
                // One frame per step lets the capture hook see each pose before the next one is
                // set.
                host.World.Frames(1);
            }
            // Stop(1) expects this to be the session's only new file.
            var file = host.Stop(1);
            // The hook is removed only after stopping; the IsRecording guard already keeps frames
            // from being added after that.
            EngineLoop.FixedUpdate.Remove(Capture);
            return (file, frames);
        }

        /// <summary>A PI station behind the licence check whose ReplayInfo.xml names the file, or a missing one.</summary>
        private static World PIStation(byte[] file, bool loop = false)
        {
            var world = new World();
            world.BehindLicence();
            WriteProbe(world);
            // Inserts the probe prefab's path before the Dragon8x8 Graphic entry of the registry
            // service prefab, so the PI registry can resolve the probe's guid; if that quoted path
            // is absent the file is written back unchanged.
            world.Write("Prefabs/Services/RegistryService.prefab.json",
                File.ReadAllText(Path.Combine(world.DataPath, "Prefabs/Services/RegistryService.prefab.json")).Replace("\"@Prefabs/Vehicles/Dragon8x8/Graphic\"", "\"@Prefabs/Test/Probe\", \"@Prefabs/Vehicles/Dragon8x8/Graphic\""));
            var path = Path.Combine(world.DataPath, "Recording.bin");
            // With no file nothing is written, so ReplayInfo.xml names a path that does not exist.
            if (file != null) File.WriteAllBytes(path, file);
            // The path is inserted into the XML text as is, and loop only decides the EnableLoop
            // text.
            world.Write("configuration/application/ReplayInfo.xml",
                $"<ReplayInfo><FilePath>{path}</FilePath><EnableLoop>{(loop ? "true" : "false")}</EnableLoop></ReplayInfo>");
            world.Boot();
            // The station is returned only once its start screen exists, which OpenReplay's button
            // lookup needs.
            Assert.True(world.Until(() => Object.FindObjectOfType<PIStartScreenView>() != null));
            return world;
        }

        /// <summary>Presses Telematics on the PI start screen: the replay scope opens, its service not started yet.</summary>
        private static IObjectResolver OpenReplay()
        {
            // Clicking the Telematics button opens the replay scope, whose container is returned
            // for resolving replay services.
            Object.FindObjectOfType<PIStartScreenView>().transform.Find("Telematics").GetComponent<Button>().onClick.Invoke();
            return Object.FindObjectOfType<ReplayLifetimeScope>().Container;
        }

        /// <summary>What the replayed objects show now; the vehicle's graphic and the probe are told apart by their names.</summary>
        private static Frame Shown(List<GameObject> objects)
        {
            // The first call fills the list with every ReplayTransformPlayer's object, sorted by
            // name, and later calls reuse those same objects.
            if (objects.Count == 0) objects.AddRange(Object.FindObjectsOfType<ReplayTransformPlayer>().Select(p => p.gameObject).OrderBy(g => g.name));
            // Single throws unless exactly one object's name starts with each prefix.
            var graphic = objects.Single(g => g.name.StartsWith("Graphic")).transform;
            var probe = objects.Single(g => g.name.StartsWith("Probe"));
            var parts = probe.GetComponent<ProbeParts>();
            var body = probe.GetComponent<Rigidbody>();
            // Latitude, time, pitch, east velocity and speed are read from the replay player
            // components, while elevation and azimuth come from ProbeParts itself.
            return new Frame(graphic.position, graphic.rotation, probe.transform.position, probe.activeSelf, body.velocity, body.angularVelocity,
                probe.GetComponent<ReplayGeolocalizationVehiclePlayer>().Latitude, probe.GetComponent<ReplayGeolocalizationVehiclePlayer>().FormattedLastUpdateTime,
                probe.GetComponent<ReplayInclinationVehiclePlayer>().Pitch, probe.GetComponent<ReplayDirectionalVelocityVehiclePlayer>().EastFrameVelocity,
                parts.Elevation, parts.Azimuth, probe.GetComponent<ReplayRootVehiclePlayer>().CurrentSpeed);
        }

        private static void AssertShows(Frame recorded, Frame shown)
        {
            // Before the probe spawned, the recorded frame has no probe values, so the shown
            // frame's probe members are reset and only the vehicle pose is compared; otherwise
            // every member must match, Speed included, which recorded frames leave at 0.
            if (recorded.Probe == null) shown = shown with { Probe = null, Shown = false, Velocity = default, Spin = default,
                Latitude = 0, Time = null, Pitch = 0, East = 0, Elevation = 0, Azimuth = 0, Speed = 0 };
            Assert.Equal(recorded, shown);
        }

        [Fact]
        public void AHostSessionsRecordingIsWrittenInTheOrderTheReplayReadsItAndPlayedFrameByFrameToTheEnd()
        {
            var (file, recorded) = RecordDrive();

            using (var reader = new BinaryReader(new MemoryStream(file)))
            {
                // The header in read order: an int -1, today's date as dd/MM/yyyy, an unchecked
                // string, scenery, vehicle, an int 0, the 0.02 s step, the duration and the frame
                // count.
                Assert.Equal(-1, reader.ReadInt32());
                Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), reader.ReadString());
                reader.ReadString();
                Assert.Equal(("City", "Dragon8x8", 0), (reader.ReadString(), reader.ReadString(), reader.ReadInt32()));
                Assert.Equal(0.02f, reader.ReadSingle());
                // Duration is the frame count times the step, e.g. 23 frames give 0.46, compared
                // to three decimals.
                Assert.Equal(recorded.Count * 0.02f, reader.ReadSingle(), 3);
                Assert.Equal(recorded.Count, reader.ReadInt32());
            }
            // The file's last four bytes are compared exactly.
            Assert.Equal(new byte[] { 3, (byte)'@', (byte)'E', (byte)'F' }, file.TakeLast(4));

            using var world = PIStation(file);
            var replay = OpenReplay();
            var service = replay.Resolve<IReplayService>();
            var objects = new List<GameObject>();
            var shown = new Dictionary<int, Frame>();
            var ended = false;
            // Each progress index stores what is shown at that moment; a repeated index overwrites
            // its earlier entry.
            service.OnProgress += index => shown[index] = Shown(objects);
            ((ReplayService)service).OnEndReplay += () => ended = true;
            Assert.True(world.Until(() => ended));

            Assert.Equal(recorded.Count, service.LastIndex);
            // Every index from 1 to the frame count was shown, with none skipped.
            Assert.Equal(Enumerable.Range(1, recorded.Count), shown.Keys.OrderBy(i => i));
            foreach (var (index, frame) in recorded) AssertShows(frame, shown[index]);
            // At least one compared frame has the probe present but inactive, so the playback of
            // the active flag is exercised.
            Assert.Contains(recorded.Values, f => f.Probe != null && !f.Shown);
            // At the end, playback stands paused on the last frame, the progress text reads "n /
            // n" and the start screen is gone.
            Assert.Equal(MODE.PAUSE, service.Status);
            Assert.Equal($"{recorded.Count} / {recorded.Count}", Object.FindObjectOfType<ReplayScreenView>().transform.Find("Progress").GetComponent<TMP_Text>().text);
            Assert.Null(Object.FindObjectOfType<PIStartScreenView>());

            // The replay scope's vehicle service takes the replayed probe's ConfigurableVehicle as
            // its main vehicle, while the session manager reports the recorded vehicle's name.
            var vehicle = replay.Resolve<IVehicleService>().Vehicle;
            Assert.Same(objects.Single(g => g.name.StartsWith("Probe")).GetComponent<ConfigurableVehicle>(), vehicle.MainVehicle);
            Assert.Equal(VehicleClass.C, vehicle.VehicleConfiguration.VehicleClass);
            Assert.Equal("Dragon8x8", replay.Resolve<ISessionManager>().SimulatorInfo.Vehicle);

            // Exit brings the start screen back and leaves no ReplayTransformPlayer behind.
            Object.FindObjectOfType<ReplayScreenView>().transform.Find("Exit").GetComponent<Button>().onClick.Invoke();
            world.Frames(2);
            Assert.NotNull(Object.FindObjectOfType<PIStartScreenView>());
            Assert.Empty(Object.FindObjectsOfType<ReplayTransformPlayer>());
        }

        [Fact]
        public void OnTheReplayScreenPauseHoldsTheFrameGoToFrameShowsItAndPlayGoesOnFromThere()
        {
            var (file, recorded) = RecordDrive();
            using var world = PIStation(file);
            var replay = OpenReplay();
            var service = replay.Resolve<IReplayService>();
            var objects = new List<GameObject>();
            var screen = Object.FindObjectOfType<ReplayScreenView>().transform;
            var progress = new List<int>();
            service.OnProgress += index => progress.Add(index);
            // Playback advances by itself; four progress reports show it has moved before Pause is
            // pressed.
            Assert.True(world.Until(() => progress.Count >= 4));

            // One frame lets Pause take effect; five more frames must change neither the status,
            // the index nor the pose.
            screen.Find("Pause").GetComponent<Button>().onClick.Invoke();
            world.Frames(1);
            var held = Shown(objects);
            var at = progress.Last();
            world.Frames(5);
            Assert.Equal((MODE.PAUSE, at, held), (service.Status, progress.Last(), Shown(objects)));

            // Setting text does not raise onEndEdit, so it is invoked as if typing had ended.
            var frame = screen.Find("Frame").GetComponent<TMP_InputField>();
            frame.text = "15";
            frame.onEndEdit.Invoke(frame.text);
            world.Frames(3);
            AssertShows(recorded[15], Shown(objects));
            Assert.Equal(($"15 / {recorded.Count}", MODE.PAUSE), (screen.Find("Progress").GetComponent<TMP_Text>().text, service.Status));
            // Realtime is the index times the 0.02 s step, so frame 15 is at 0.3 s.
            Assert.Equal(15 * 0.02f, service.CurrentRealtime, 4);

            // Play resumes from 15, runs to the end and pauses; Distinct allows an index to be
            // reported more than once.
            progress.Clear();
            screen.Find("Play").GetComponent<Button>().onClick.Invoke();
            Assert.True(world.Until(() => service.Status == MODE.PAUSE));
            Assert.Equal(Enumerable.Range(15, recorded.Count - 14), progress.Distinct());
            AssertShows(recorded[recorded.Count], Shown(objects));

            // With loop on, playing from the next-to-last frame reports it twice, then the last,
            // then wraps to 1, 2, 3; with 23 frames that is 22, 22, 23, 1, 2, 3.
            screen.Find("Loop").GetComponent<Toggle>().isOn = true;
            progress.Clear();
            service.Play(recorded.Count - 1);
            Assert.True(world.Until(() => progress.Count >= 6));
            Assert.Equal(new[] { recorded.Count - 1, recorded.Count - 1, recorded.Count, 1, 2, 3 }, progress.Take(6));
        }

        [Fact]
        public void AMissingReplayFileRaisesTheErrorPopUp()
        {
            using var world = PIStation(null);
            OpenReplay();
            // The error pop-up's message must name the missing Recording.bin path.
            Assert.True(world.Until(() => Object.FindObjectsOfType<PopUp>().Any(p => p.title.text == "Error 1.3")));
            var popUp = Object.FindObjectsOfType<PopUp>().First(p => p.title.text == "Error 1.3");
            Assert.Contains(Path.Combine(world.DataPath, "Recording.bin"), popUp.message.text);
        }

        [Fact]
        public void EachRecordingCountsItsFramesFromOneAndHoldsTheObjectsStillThere()
        {
            using var host = new HostSession();
            host.Press(RewiredActions.Record.StartRecord);
            // Ten frames between the presses come out as 12 recorded frames and four as 6, two
            // more than waited each time, counted from 1 in each file.
            host.World.Frames(10);
            var first = host.Stop(1);
            // File names have one-second resolution: a second recording within the same second
            // would take the same name.
            System.Threading.Thread.Sleep(1100);
            host.Press(RewiredActions.Record.StartRecord);
            host.World.Frames(4);
            var second = host.Stop(2);

            var guid = host.VehicleGraphic.GetComponent<RegistrableIdentity>().GUID;
            foreach (var (file, frames) in new[] { (first, 12), (second, 6) })
            {
                using var reader = new BinaryReader(new MemoryStream(file));
                // Skips the int, four strings and 12 header bytes to reach the frame count; the
                // string after it is the vehicle graphic's GUID.
                reader.ReadInt32();
                for (int i = 0; i < 4; i++) reader.ReadString();
                reader.ReadBytes(12);
                Assert.Equal(frames, reader.ReadInt32());
                Assert.Equal(guid, reader.ReadString());
            }
        }

        [Fact]
        public void OverTheFolderSizeLimitARecordingStartsOnlyOnceTheAlertIsAccepted()
        {
            // The folder size limit is set to a tiny value, and a 2000-byte filler puts the folder
            // over it.
            using var host = new HostSession(world => SetProduct(world, "MaximunSizeFolder", "0.000000001"));
            Directory.CreateDirectory(host.Folder);
            // The filler matches Replay_*.bin, so it is listed in New; it is deleted in finally
            // even when an assertion fails.
            var filler = Path.Combine(host.Folder, "Replay_filler.bin");
            File.WriteAllBytes(filler, new byte[2000]);
            try
            {
                host.Press(RewiredActions.Record.StartRecord);
                // StartRecord raises the alert naming the folder instead of recording, and five
                // frames later it still is not recording.
                var alert = host.PopUp("Replay Folder Size Alert");
                Assert.NotNull(alert);
                Assert.Contains(host.Folder, alert.message.text);
                host.World.Frames(5);
                Assert.False(host.Record.IsRecording);

                // Accepting the alert is what starts the recording.
                alert.accept.GetComponent<Button>().onClick.Invoke();
                host.World.Frames(2);
                Assert.True(host.Record.IsRecording);
            }
            finally
            {
                File.Delete(filler);
            }
        }

        [Fact]
        public void AtTheTimeLimitTheRecordingStopsItselfIsSavedAndSaysSo()
        {
            // A 0.5 time limit ends the recording without a stop press: OnStopRecord fires once,
            // the limit pop-up shows and the file is still saved.
            using var host = new HostSession(world => SetProduct(world, "MaximunTimeRecording", "0.5"));
            var stopped = 0;
            host.Record.OnStopRecord += () => stopped++;
            host.Press(RewiredActions.Record.StartRecord);
            Assert.True(host.World.Until(() => !host.Record.IsRecording, 40));

            Assert.Equal(1, stopped);
            Assert.NotNull(host.PopUp("Recording Time Limit Reached"));
            Assert.True(host.World.Until(() => host.New.Length == 1));
        }

        [Fact]
        public void TheRegistryFindsAReplayPrefabByItsGuidInTheReplayRegistryOnly()
        {
            using var world = PIStation(null);
            IRegistryService registry = Object.FindObjectOfType<RegistryService>();
            // The guid is used as given: in the Replay registry it resolves to the prefab named
            // Graphic with VehicleGraphics, while under RegistryType.None it finds nothing, as
            // does an unknown guid.
            var graphic = registry.GetGameObjectByGUID("1d065ee1be064a68bd79cc771863ed3c", RegistryType.Replay);

            Assert.Equal("Graphic", graphic.name);
            Assert.NotNull(graphic.GetComponent<VehicleGraphics>());
            Assert.Equal("Probe", registry.GetGameObjectByGUID("probe", RegistryType.Replay).name);
            Assert.Null(registry.GetGameObjectByGUID("1d065ee1be064a68bd79cc771863ed3c", RegistryType.None));
            Assert.Null(registry.GetGameObjectByGUID("unknown", RegistryType.Replay));
        }

        [Fact]
        public void TheReplayFileManagerKeepsOneReaderOverTheLastFileLoaded()
        {
            var path = Path.GetTempFileName();
            // BinaryReader reads the bytes 7, 0, 0, 0 as the little-endian int 7.
            File.WriteAllBytes(path, new byte[] { 7, 0, 0, 0 });
            try
            {
                var manager = new ReplayFileManager();
                // A missing file fails to load and leaves no reader.
                Assert.False(manager.LoadReplayFile(path + ".missing"));
                Assert.Null(manager.GetReplayDataReader());

                Assert.True(manager.LoadReplayFile(path));
                // Each call returns the same reader, so successive reads advance one stream.
                Assert.Same(manager.GetReplayDataReader(), manager.GetReplayDataReader());
                Assert.Equal(7, manager.GetReplayDataReader().ReadInt32());
                // Closing drops the reader, but the last path loaded is still reported.
                manager.CloseReplayFile();
                Assert.Null(manager.GetReplayDataReader());
                Assert.Equal(path, manager.GetLastReplayFilePath());
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
