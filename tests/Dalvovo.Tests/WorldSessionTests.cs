/*
 * Runs a PS station in a World through a full session and checks what the session scope builds. It
 * covers spawn zones and points, station pivots written to and read back from XML, scenery
 * settings and ambient audio, spawning through the instantiate service, and the camera discovery
 * exchange over UDP. Each test creates a Session, which writes the licence and PS profile and lets
 * the test change the copied data files. The Session then repeats the instructor's message until
 * the station takes the session and reaches the simulation state. Tests resolve services from the
 * host or client container, run frames, and assert on scene objects, files and raw datagrams.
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
using Dalvovo.Application.PS.Client.Core;
using Dalvovo.Application.PS.Core;
using Dalvovo.Application.PS.Host.Core;
using Dalvovo.Application.PS.Managers;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.Telematics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rewired;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using VContainer;
using VContainer.Unity;
using Xunit;
using AudioSettings = Dalvovo.Application.PS.Services.AudioSettings;
using Object = UnityEngine.Object;

namespace Dalvovo.Tests
{
    /// <summary>A part that shows what the scope gave it.</summary>
    public class SpawnProbe : MonoBehaviour
    {
        /// <summary>
        /// Filled by the injected method, so a non-null value shows that the spawned copy was
        /// injected by the scope.
        /// </summary>
        public IVehicleService VehicleService;

        /// <summary>
        /// VContainer calls this method when it injects the object.
        /// </summary>
        [Inject]
        private void Resolve(IVehicleService vehicleService) => VehicleService = vehicleService;
    }

    /// <summary>A part that, once injected, spawns the networked probe itself.</summary>
    public class NestingProbe : MonoBehaviour
    {
        public readonly List<GameObject> Spawned = new List<GameObject>();

        /// <summary>
        /// Spawning from inside its own injection makes one Create call run while the Create for
        /// the Nest is still under way, which the last spawn test relies on.
        /// </summary>
        [Inject]
        private void Resolve(IInstantiateService instantiate) => instantiate.Create((GameObject)AssetFiles.Load("Prefabs/Network/Probe"), Spawned.Add);
    }

    /// <summary>
    /// A PS station behind the licence check in a session of the Dragon8x8 on the City: its spawn
    /// zones and station spawn points, the scenery's settings and ambience, spawning through the
    /// player object, and the camera discovery on UDP 9000.
    /// </summary>
    public class WorldSessionTests
    {
        /// <summary>
        /// The port the host's discovery broadcast goes to; the station answers from the next port
        /// up, as one test asserts.
        /// </summary>
        private const ushort DiscoveryPort = 9000;

        private sealed class Session : IDisposable
        {
            /// <summary>
            /// Created as a field so the constructor can write into its data folder before booting.
            /// </summary>
            public readonly World World = new World();
            public readonly IObjectResolver Scope;

            /// <summary>
            /// Boots the station, lets prepare change the data before the session, then sends the
            /// instructor's message until the station takes it and waits for the simulation.
            /// </summary>
            public Session(MessageType message = MessageType.StartSession, int spawnPoint = 0, Action<World> prepare = null)
            {
                World.BehindLicence();
                World.SetProfile("PS");
                // Runs after the licence and profile are written and before boot, so the station
                // reads the files as changed here.
                prepare?.Invoke(World);
                // RunPSSession returns the host scope's container if there is one, otherwise the
                // client's, so the message decides which scope the tests resolve from.
                Scope = World.RunPSSession(new SessionInfo { scenery = "City", vehicle = "Dragon8x8", spawnPoint = spawnPoint, durationType = "FREE", duration = "00" }, message);
            }

            public T Resolve<T>() => Scope.Resolve<T>();
            public Transform Vehicle => Resolve<IVehicleService>().Vehicle.PlayerTransform;

            public void Press(int action)
            {
                // The two frames afterwards let the station act on the press before the test
                // checks the vehicle.
                SimulatedInput.Press(action, 0f);
                World.Frames(2);
            }

            /// <summary>The application id every copy of the discovery prefab carries.</summary>
            public long DiscoveryId => (long)JObject.Parse(File.ReadAllText(Path.Combine(World.DataPath, "Prefabs/Network/CameraDiscovery.prefab.json")))["components"][1]["_uniqueApplicationId"];

            /// <summary>Waits, running frames, for one datagram on the socket.</summary>
            public UdpReceiveResult Receive(UdpClient udp)
            {
                // The receive completes off the main thread, so Until runs frames, sleeping
                // between them, until the datagram arrives, and Result then returns at once.
                var receive = udp.ReceiveAsync();
                Assert.True(World.Until(() => receive.IsCompleted));
                return receive.Result;
            }

            public void Dispose() => World.Dispose();
        }

        /// <summary>
        /// Positions come from rotated offsets in float arithmetic, so they are compared within a
        /// distance of 0.001 rather than exactly.
        /// </summary>
        private static void AssertNear(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{expected} != {actual}");

        private static UdpClient SharedDiscoveryPort()
        {
            var udp = new UdpClient { EnableBroadcast = true };
            // ReuseAddress is set before Bind so this socket can share the discovery port with
            // another socket on the same machine; binding to Any lets it receive broadcasts sent
            // to that port.
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.Client.Bind(new IPEndPoint(IPAddress.Any, DiscoveryPort));
            return udp;
        }

        [Fact]
        public void TheVehicleStartsAtTheSpawnZoneTheSessionNamesAndTheNextSpawnPressMovesItToTheNextZone()
        {
            using var session = new Session(spawnPoint: 1);
            var spawnPoints = session.Resolve<ISpawnPointService>();

            Assert.Equal(3, spawnPoints.SpawnZonesCount);
            // The zones are keyed 0, 1 and 2, matching the count above.
            Assert.Equal(new[] { 0, 1, 2 }, ((SpawnPointService)spawnPoints).GetSpawnZones().Keys.OrderBy(k => k));
            // Zone 1 faces east from (120, 0, 40); the articulated point (class C) is 2 m right and 8 m behind.
            AssertNear(new Vector3(112, 0, 38), session.Vehicle.position);
            Assert.Equal(Quaternion.Euler(0, 90, 0), session.Vehicle.rotation);

            // Each press moves on one zone; the same offset at yaw 180 puts 2 m right at -x and 8
            // m behind at +z, so (-82, 0, 208) matches a zone origin of (-80, 0, 200).
            session.Press(RewiredActions.Spawn.NextSpawn);
            AssertNear(new Vector3(-82, 0, 208), session.Vehicle.position);
            Assert.Equal(Quaternion.Euler(0, 180, 0), session.Vehicle.rotation);

            // After the last zone the next press wraps round to zone 0; at yaw 0 the same offset
            // from the origin gives (2, 0, -8).
            session.Press(RewiredActions.Spawn.NextSpawn);
            AssertNear(new Vector3(2, 0, -8), session.Vehicle.position);
        }

        [Fact]
        public void EachVehicleClassTakesThePointOfItsTypeAndLeftHandTrafficTakesTheLeftHandZones()
        {
            // With _circulationDirectionRight false, the spawn zones are taken from the left-hand
            // prefab.
            using var session = new Session(prepare: world => world.Write("Data/Scenery/Default/SpawnPointSetting.asset.json",
                @"{ ""type"": ""Dalvovo.Application.PS.Services.SpawnPointSetting"", ""_circulationDirectionRight"": false,
                    ""_spawnPointPrefabRight"": ""@Prefabs/SpawnPoints/Default/SpawnZonesRight"", ""_spawnPointPrefabLeft"": ""@Prefabs/SpawnPoints/Default/SpawnZonesLeft"" }"));
            var spawnPoints = session.Resolve<ISpawnPointService>();
            // A1 and A take the base point, B, C and C1 the articulated point, D, D1 and F the
            // long point, and the instructor class its own.
            var expected = new Dictionary<VehicleClass, SpawnPointType>
            {
                [VehicleClass.A1] = SpawnPointType.BASE, [VehicleClass.A] = SpawnPointType.BASE,
                [VehicleClass.B] = SpawnPointType.ARTICULATED, [VehicleClass.C] = SpawnPointType.ARTICULATED, [VehicleClass.C1] = SpawnPointType.ARTICULATED,
                [VehicleClass.D] = SpawnPointType.LONG, [VehicleClass.D1] = SpawnPointType.LONG, [VehicleClass.F] = SpawnPointType.LONG,
                [VehicleClass.INSTRUCTOR] = SpawnPointType.INSTRUCTOR,
            };

            foreach (var (vehicleClass, type) in expected)
                Assert.Equal(type, spawnPoints.GetSceneSpawnPoint(2, vehicleClass).Type);
            // The session's default spawn zone 0 on the left-hand set puts the articulated point 2
            // m to the left, hence x of -2 where right-hand traffic gives 2.
            AssertNear(new Vector3(-2, 0, -8), session.Vehicle.position);
            // The long point sits 20 m behind, farther back than the articulated point's 8 m.
            AssertNear(new Vector3(-2, 0, -20), spawnPoints.GetSceneSpawnPoint(0, VehicleClass.D).transform.position);

            // An unknown zone id returns zone 0's very point and logs an error naming the id.
            Assert.Same(spawnPoints.GetSceneSpawnPoint(0, VehicleClass.B), spawnPoints.GetSceneSpawnPoint(7, VehicleClass.B));
            Assert.True(session.World.Logged(LogType.Error, "There is no spawn zone with the given id: 7"));
        }

        [Fact]
        public void TheStationSpawnPointsAreRegisteredAndTheirPivotXmlIsReadBackWhereItIsWritten()
        {
            // The root is named after the vehicle; each child pairs a zone descriptor holding its
            // pivot index with a point descriptor holding its fov.
            using var session = new Session(prepare: world => world.Write("Prefabs/SpawnPoints/StationSpawnPoints.prefab.json",
                @"{ ""name"": ""Dragon8x8"", ""position"": [10, 0, 20], ""rotation"": [0, 90, 0],
                    ""components"": [ { ""type"": ""Dalvovo.Application.PS.Services.SpawnPointCollector"" } ],
                    ""children"": [
                      { ""name"": ""Driver"", ""position"": [-0.7, 1.6, 2.6], ""rotation"": [0, 10, 0], ""components"": [
                          { ""type"": ""Dalvovo.Application.PS.Services.SpawnZoneDescriptor"", ""_spawnPointIndex"": 0 },
                          { ""type"": ""Dalvovo.Application.PS.Services.SpawnPointDescriptor"", ""fov"": 70 } ] },
                      { ""name"": ""Commander"", ""position"": [0.7, 1.6, 2.6], ""components"": [
                          { ""type"": ""Dalvovo.Application.PS.Services.SpawnZoneDescriptor"", ""_spawnPointIndex"": 1 },
                          { ""type"": ""Dalvovo.Application.PS.Services.SpawnPointDescriptor"", ""fov"": 90 } ] } ] }"));
            var spawnPoints = session.Resolve<ISpawnPointService>();
            // A scene object the scope injects.
            var collector = Object.Instantiate((GameObject)AssetFiles.Load("Prefabs/SpawnPoints/StationSpawnPoints")).GetComponent<SpawnPointCollector>();
            collector.name = "Dragon8x8";
            // Injecting the collector registers its points with the spawn point service, which is
            // why the lookups below find them.
            session.Scope.InjectGameObject(collector.gameObject);

            Assert.Equal("Commander", spawnPoints.GetPlayerSpawnPoint(0, 1).name);
            Assert.Equal(70f, spawnPoints.GetPlayerSpawnPointFOV(0, 0));

            collector.ExportSpawnPoints();
            // Exporting twice keeps the first file and writes the second with a _1 suffix; ordinal
            // sorting puts "." (46) before "_" (95), so the plain name comes first on every
            // culture.
            collector.ExportSpawnPoints();
            var folder = Path.Combine(session.World.DataPath, "configuration/vehicle/cameraPivot");
            Assert.Equal(new[] { "Dragon8x8_PivotInfo.xml", "Dragon8x8_PivotInfo_1.xml" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            var pivots = XDocument.Load(Path.Combine(folder, "Dragon8x8_PivotInfo.xml")).Root;
            Assert.Equal("PivotsInfo", pivots.Name.LocalName);
            Assert.Equal(new[] { "0 70 Driver", "1 90 Commander" },
                pivots.Element("pivots").Elements("PivotDescriptor").Select(p => $"{p.Element("id").Value} {p.Element("fov").Value} {p.Element("label").Value}"));

            // The driver is moved and its fov changed, and the commander is removed from the
            // registry, so InitializeOverridePivots must restore both from the first XML file.
            var driver = spawnPoints.GetPlayerSpawnPoint(0, 0);
            driver.transform.localPosition = Vector3.zero;
            driver.FOV = 30;
            spawnPoints.GetPlayerSpawnPoints()[0].Remove(1);
            spawnPoints.InitializeOverridePivots("Dragon8x8", session.Vehicle);

            AssertNear(new Vector3(-0.7f, 1.6f, 2.6f), driver.transform.localPosition);
            Assert.Equal(70f, driver.FOV);
            var commander = spawnPoints.GetPlayerSpawnPoint(0, 1);
            Assert.Equal("Commander", commander.name);
            // The restored commander is a new object created under the vehicle, placed at the
            // position read from the XML.
            Assert.Same(session.Vehicle, commander.transform.parent);
            AssertNear(new Vector3(0.7f, 1.6f, 2.6f), commander.transform.localPosition);
            Assert.Equal(90f, spawnPoints.GetPlayerSpawnPointFOV(0, 1));

            // Shutting down takes the points and leaves what holds them.
            spawnPoints.ShutdownService();
            // One frame lets the destruction take effect before the bool checks.
            session.World.Frames(1);
            Assert.False(driver);
            Assert.False(commander);
            Assert.True(collector);
            Assert.True(session.Vehicle);
        }

        [Fact]
        public void TheScenerysSettingsAreReadAndItsAmbiencePlays()
        {
            using var session = new Session();
            var scenery = session.Resolve<ISceneryDatabaseService>();

            // This session is started with StartSession, and the scope supplies the data-file
            // SceneryDatabaseService; the join test below gets NetSceneryService instead.
            Assert.IsType<SceneryDatabaseService>(scenery);
            Assert.True(session.World.Logged(LogType.Warning, "No existe la escena CITY"));
            Assert.Equal("AmbientAudioSettings", scenery.Read<AudioSettings>().name);
            Assert.Equal("SpawnPointSetting", scenery.Read<SpawnPointSetting>().name);
            // Read returns null for a settings type the scenery does not define.
            Assert.Null(scenery.Read<CameraSettings>());

            var ambience = Object.FindObjectOfType<SceneAudioService>().GetComponents<AudioSource>();
            // Each ambience track is its own looping AudioSource on the SceneAudioService object,
            // listed here as clip, volume and loop.
            Assert.Equal(new[] { "Birds 0.6 True", "InsideCar 0.4 True" }, ambience.Select(s => $"{s.clip.name} {s.volume} {s.loop}"));
        }

        [Fact]
        public void ASceneryWithoutAnAudioSettingPlaysNoAmbienceAndAOneShotLeavesTheCallersSource()
        {
            // The scene data is replaced by a DEFAULT entry holding only a spawn point setting, so
            // the scenery has no audio setting.
            using var session = new Session(prepare: world => world.Write("Data/Scenery/ScenesDataSetting.asset.json",
                @"{ ""type"": ""Dalvovo.Application.PS.Services.SceneDataSetting"",
                    ""_settings"": { ""DEFAULT"": { ""_spawnPointSetting"": ""@Data/Scenery/Default/SpawnPointSetting"" } } }"));

            Assert.Null(session.Resolve<ISceneryDatabaseService>().Read<AudioSettings>());
            Assert.Empty(Object.FindObjectOfType<SceneAudioService>().GetComponents<AudioSource>());

            var own = session.Vehicle.gameObject.AddComponent<AudioSource>();
            var source = own;
            // The caller's own source is passed by ref; after the 0.1 s clip has had 20 frames,
            // the reference must still point at that source and neither it nor the vehicle may be
            // destroyed.
            session.Resolve<ISceneAudioService>().PlayVehicleSFX(new SoundClip { clip = new AudioClip { length = 0.1f } }, session.Vehicle, ref source);
            session.World.Frames(20);
            Assert.Same(own, source);
            Assert.True(own);
            Assert.True(session.Vehicle);
        }

        [Fact]
        public void PrefabsSpawnedThroughTheInstantiateServiceReachTheirCallbackInjected()
        {
            GameObject networked = null;
            using var session = new Session(prepare: world =>
            {
                // Probe is networked with a fixed GlobalObjectIdHash and is added to the network
                // prefab list so it can be spawned; LocalProbe has no NetworkObject, and its
                // Replay registry type goes with the OnReplayGameObjectSpawned check below.
                world.Write("Prefabs/Network/Probe.prefab.json", @"{ ""name"": ""Probe"", ""components"": [
                    { ""type"": ""Unity.Netcode.NetworkObject"", ""GlobalObjectIdHash"": 42 }, { ""type"": ""Dalvovo.Tests.SpawnProbe"" } ] }");
                world.Write("Prefabs/Network/LocalProbe.prefab.json", @"{ ""name"": ""LocalProbe"", ""position"": [1, 2, 3], ""components"": [
                    { ""type"": ""Dalvovo.Tests.SpawnProbe"" },
                    { ""type"": ""Dalvovo.Application.PI.Replay.Services.RegistrableIdentity"", ""_registryTypes"": [ ""Replay"" ] } ] }");
                world.Write("Prefabs/Network/Nest.prefab.json", @"{ ""name"": ""Nest"", ""components"": [ { ""type"": ""Dalvovo.Tests.NestingProbe"" } ] }");
                world.Write("Data/Network/NetworkPrefabs.asset.json", @"{ ""type"": ""Unity.Netcode.NetworkPrefabsList"", ""PrefabList"": [
                    { ""Prefab"": ""@Prefabs/Network/PersistentPlayer"" }, { ""Prefab"": ""@Prefabs/Network/CameraDiscovery"" },
                    { ""Prefab"": ""@Prefabs/Traffic/KiaNiro"" }, { ""Prefab"": ""@Prefabs/Network/Probe"" } ] }");
            });
            var instantiate = session.Resolve<IInstantiateService>();
            var vehicleService = session.Resolve<IVehicleService>();

            var player = NetworkManager.Singleton.LocalClient.PlayerObject;
            var persistent = player.GetComponent<PersistentPlayer>();
            Assert.Equal("PersistentPlayer0", player.name);
            // The persistent player is listed in the PS lifetime scope's runtime collection,
            // resolved from that scope rather than from the session container.
            Assert.Contains(persistent, Object.FindObjectOfType<PSLifetimeScope>().Container.Resolve<PersistentPlayerRuntimeCollection>().Items);
            Assert.Same(session.Resolve<ISessionManager>().SimulatorInfo, persistent.SimulatorInfo);

            // The callback has run before Create returns, as the check right after shows, with the
            // prefab already injected and spawned.
            instantiate.Create((GameObject)AssetFiles.Load("Prefabs/Network/Probe"), spawned => networked = spawned);
            Assert.NotNull(networked);
            Assert.Same(vehicleService, networked.GetComponent<SpawnProbe>().VehicleService);
            var networkObject = networked.GetComponent<NetworkObject>();
            Assert.True(networkObject.IsSpawned);
            // The spawned object is owned by the local client and registered with the spawn
            // manager under its own id.
            Assert.Equal(NetworkManager.Singleton.LocalClientId, networkObject.OwnerClientId);
            Assert.Same(networkObject, NetworkManager.Singleton.SpawnManager.SpawnedObjects[networkObject.NetworkObjectId]);

            GameObject seated = null;
            instantiate.Create((GameObject)AssetFiles.Load("Prefabs/Network/Probe"), spawned => seated = spawned,
                new SpawnSettings { Parent = player.gameObject, ResetTransformToParent = true });
            Assert.Same(player.transform, seated.transform.parent);
            Assert.Same(vehicleService, seated.GetComponent<SpawnProbe>().VehicleService);

            GameObject local = null, replayed = null;
            instantiate.OnReplayGameObjectSpawned += spawned => replayed = spawned;
            // Without ResetTransformToParent the copy keeps the prefab's local position (1, 2, 3)
            // under its new parent.
            instantiate.Create((GameObject)AssetFiles.Load("Prefabs/Network/LocalProbe"), spawned => local = spawned,
                new SpawnSettings { Parent = session.Vehicle.gameObject });
            Assert.Same(vehicleService, local.GetComponent<SpawnProbe>().VehicleService);
            Assert.Same(session.Vehicle, local.transform.parent);
            Assert.Equal(new Vector3(1, 2, 3), local.transform.localPosition);
            Assert.Same(local, replayed);

            // A spawn made while another is under way: each callback gets its own object.
            var nests = new List<GameObject>();
            instantiate.Create((GameObject)AssetFiles.Load("Prefabs/Network/Nest"), nests.Add);
            Assert.Equal("Nest(Clone)", Assert.Single(nests).name);
            // Single on both lists shows that each callback ran once and got only its own object.
            Assert.Equal("Probe(Clone)", Assert.Single(nests[0].GetComponent<NestingProbe>().Spawned).name);
        }

        [Fact]
        public void TheHostsCameraDiscoveryBroadcastIsAnsweredWithTheStationsCameraParameters()
        {
            using var session = new Session();
            var discovery = session.Resolve<CameraDiscovery>();
            var responses = new List<CameraResponse>();
            discovery.OnCameraResponse += responses.Add;
            long id = session.DiscoveryId;

            // The station: it hears the broadcast on the shared port and answers from its own.
            UdpReceiveResult broadcast;
            // The shared socket is closed as soon as the broadcast has been read.
            using (var shared = SharedDiscoveryPort())
            {
                discovery.ServerBroadcast(new CameraBroadcast());
                broadcast = session.Receive(shared);
            }
            using var reader = new FastBufferReader(broadcast.Buffer, Allocator.Temp);
            reader.ReadValueSafe(out long broadcastId);
            reader.ReadByteSafe(out byte type);
            reader.ReadValueSafe(out string message, false);
            Assert.Equal((id, (byte)6, "Server broadcast to clients"), (broadcastId, type, message));
            // The layout is an 8-byte id, a type byte, then the string unpacked as a 4-byte length
            // plus two bytes per char: for the 27-char message that is 8 + 1 + 4 + 54 = 67 bytes.
            Assert.Equal(8 + 1 + 4 + 2 * message.Length, broadcast.Buffer.Length);

            using var writer = new FastBufferWriter(128, Allocator.Temp);
            writer.WriteValueSafe(id);
            writer.WriteByteSafe(7);
            writer.WriteValueSafe(0);                                   // LastTimeStamp
            writer.WriteValueSafe(1UL);                                 // LocalClientId
            writer.WriteValueSafe(true); writer.WriteValueSafe(true);   // Polarity, Zoom supported
            writer.WriteValueSafe(false); writer.WriteValueSafe(true);  // Gain, Offset supported
            foreach (var f in new[] { 0.5f, 0.25f, 0.1f, 0.1f }) writer.WriteValueSafe(f); // Gain, Offset, OffsetStep, GainStep
            writer.WriteValueSafe(66.0); writer.WriteValueSafe(40.5);   // Horizontal, vertical fov
            foreach (var f in new[] { 0.6f, 0.1f, 0.7f, 1.6f, 2.6f, 15f, -5f, 0f }) writer.WriteValueSafe(f); // Zoom .. CrossElevation
            writer.WriteValueSafe(1); writer.WriteValueSafe(true); writer.WriteValueSafe(2); // Polarity, Thermal, ThermalMonochrome
            // After the 9-byte header, the body is 89 bytes: int and ulong 12, four bools 4, four
            // floats 16, two doubles 16, eight floats 32, then int, bool and int 9.
            Assert.Equal(9 + 89, writer.Length);
            using var station = new UdpClient();
            var answer = writer.ToArray();
            // The answer goes to the endpoint the broadcast came from, that is, the discovery's
            // own socket.
            station.Send(answer, answer.Length, broadcast.RemoteEndPoint);

            Assert.True(session.World.Until(() => responses.Count == 1));
            // CameraData combines the response with the configured cameras; the label comes from
            // the one configuration given.
            var camera = new CameraData(responses[0], new Dictionary<int, CameraConfiguration> { [0] = new CameraConfiguration { Id = 0, Label = "Driver" } });
            Assert.Equal(("Driver", true, true, false, true), (camera.label, camera.polaritySupported, camera.zoomSupported, camera.gainSupported, camera.offsetSupported));
            Assert.Equal((0.5f, 0.25f, 0.6f, 66.0, 40.5), (camera.gain, camera.offset, camera.zoom, camera.horizontalFov, camera.verticalFov));
            // 0.7f widened to double is about 0.69999999, so it is rounded to three places; 15 and
            // -5 are exact in both types.
            Assert.Equal((0.7, 15.0, -5.0, 1, true, 2), (Math.Round(camera.installationPositionX, 3), camera.azimuth, camera.elevation, camera.polarity, camera.thermal, camera.thermalMonochrome));

            // The converter writes the dictionary as an array of cameras, each carrying its own
            // id, so the key 3 is lost and reading back keys the camera by its id 0.
            var json = JsonConvert.SerializeObject(new Dictionary<int, CameraData> { [3] = camera }, new CamerasDictionaryConverter());
            Assert.StartsWith("[{\"id\":0,\"label\":\"Driver\",", json);
            var cameras = JsonConvert.DeserializeObject<Dictionary<int, CameraData>>(json, new CamerasDictionaryConverter());
            Assert.Equal("Driver", Assert.Single(cameras).Value.label);
            Assert.Equal(0, cameras.Keys.Single());
        }

        [Fact]
        public void AStationAnswersTheDiscoveryBroadcastWithItsCameraParametersAndReadsItsSceneryFromTheSession()
        {
            using var session = new Session(MessageType.JoinSession);
            Assert.IsType<NetSceneryService>(session.Resolve<ISceneryDatabaseService>());
            // No discovery exists on a joining station until the network spawns one.
            Assert.Null(Object.FindObjectOfType<CameraDiscovery>());

            // The server's discovery reaches the station as the network spawns it there.
            var discovery = Object.Instantiate((GameObject)AssetFiles.Load("Prefabs/Network/CameraDiscovery")).GetComponent<NetworkObject>();
            discovery.Spawn();
            var parameters = session.Resolve<ICameraService>().LogicCamera.LogicCameraParameters;

            // The test plays the server, broadcasting the same header and message the host sends
            // to the discovery port on the loopback broadcast address.
            using var server = new UdpClient { EnableBroadcast = true };
            using (var writer = new FastBufferWriter(128, Allocator.Temp))
            {
                writer.WriteValueSafe(session.DiscoveryId);
                writer.WriteByteSafe(6);
                writer.WriteValueSafe("Server broadcast to clients", false);
                var bytes = writer.ToArray();
                server.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Parse("127.255.255.255"), DiscoveryPort));
            }
            var response = session.Receive(server);

            // The station answers from the port one above the discovery port, on the socket that
            // sent the broadcast.
            Assert.Equal(DiscoveryPort + 1, response.RemoteEndPoint.Port);
            Assert.Equal(9 + 89, response.Buffer.Length);
            using var reader = new FastBufferReader(response.Buffer, Allocator.Temp);
            reader.ReadValueSafe(out long id);
            reader.ReadByteSafe(out byte type);
            reader.ReadValueSafe(out int timeStamp);
            reader.ReadValueSafe(out ulong clientId);
            // Timestamp 0 and client id 1 match the values the test sent as a response in the host
            // test.
            Assert.Equal((session.DiscoveryId, (byte)7, 0, 1UL), (id, type, timeStamp, clientId));
            // The four support flags, and later the two step floats, are skipped because only the
            // camera values are compared.
            for (int i = 0; i < 4; i++) reader.ReadValueSafe(out bool _);
            reader.ReadValueSafe(out float gain);
            reader.ReadValueSafe(out float offset);
            reader.ReadValueSafe(out float _);
            reader.ReadValueSafe(out float _);
            reader.ReadValueSafe(out double horizontalFov);
            reader.ReadValueSafe(out double verticalFov);
            reader.ReadValueSafe(out float zoom);
            // The answer carries the logic camera's current gain, offset, fields of view and zoom.
            Assert.Equal((parameters.Gain, parameters.Offset, parameters.HorizontalFov, parameters.VerticalFov, parameters.Zoom), (gain, offset, horizontalFov, verticalFov, zoom));
            // The spawned discovery is despawned before the session is disposed.
            discovery.Despawn();
        }
    }
}
