/*
 * Runs a PS host session of the Dragon8x8 and checks what it builds and how it reacts: the
 * vehicle's pieces and interior components, the logic camera's layout over one to three screens,
 * the pivot and camera parameter actions, the databus's writes, changes and error logs, the UDP
 * output to a motion platform, and a databus writer's lifecycle. Simulator writes the screen count
 * and adjustable parameters into ApplicationInfo before starting the session, so each test picks
 * its setup through the constructor. Rewired actions are pressed two frames at a time. Two tests
 * use HostSession directly, one of them to edit the vehicle's data before the session loads it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using contents.shaders.PostProcess;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.PI.Instructor.Services;
using Dalvovo.Application.PS.Core;
using Dalvovo.Application.PS.Host.Core;
using Dalvovo.Application.PS.Services;
using Dalvovo.Application.Services;
using Dalvovo.Application.Services.Telematics;
using Enviro;
using Rewired;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using VContainer;
using VContainer.Unity;
using VehiclePhysics;
using Xunit;
using Object = UnityEngine.Object;

namespace Dalvovo.Tests
{
    /// <summary>
    /// A PS station behind the licence check running a host session of the Dragon8x8: its vehicle,
    /// its logic camera and the databus, through the host scope.
    /// </summary>
    public class SimulationTests
    {
        private sealed class Simulator : IDisposable
        {
            public readonly World World = new World();
            public IObjectResolver Host;

            /// <summary>
            /// Gives the station's ApplicationInfo its screens and adjustable camera parameters,
            /// sends the instructor's StartSession until the station takes it and waits for the
            /// simulation.
            /// </summary>
            public Simulator(int screens = 1, params CameraParametersEnum[] parameters)
            {
                World.BehindLicence();
                World.SetProfile("PS");
                // Screens and parameters are written before RunPSSession so the session starts
                // with them.
                World.SetApplicationInfo("HardwardSettings", $"<ScreensCount>{screens}</ScreensCount>");
                // Each parameter becomes one CameraParameter element.
                World.SetApplicationInfo("CameraParameters", string.Concat(parameters.Select(p => $"<CameraParameter>{p}</CameraParameter>")));
                Host = World.RunPSSession(new SessionInfo { scenery = "City", vehicle = "Dragon8x8", durationType = "FREE", duration = "00" });
            }

            public T Resolve<T>() => Host.Resolve<T>();
            public IConfigurableVehicle Vehicle => Resolve<IVehicleService>().Vehicle.MainVehicle;
            /// <summary>
            /// The cast throws if the camera service's logic camera is of another type.
            /// </summary>
            public LogicCamera Camera => (LogicCamera)Resolve<ICameraService>().LogicCamera;
            public ColorAdjustments Colour => Volume<ColorAdjustments>();

            public T Volume<T>() where T : VolumeComponent
            {
                // Reads the first Volume found in the scene; TryGet leaves the result null when
                // the profile lacks that component.
                Object.FindObjectOfType<Volume>().profile.TryGet(out T component);
                return component;
            }

            /// <summary>Presses the action as a device mapped to it would, for one frame.</summary>
            public void Press(int action)
            {
                SimulatedInput.Press(action, 0f);
                World.Frames(2);
            }

            public void Dispose() => World.Dispose();
        }

        /// <summary>
        /// Tests compare the horizontal field of view, derived from the camera's vertical one and
        /// its aspect ratio.
        /// </summary>
        private static float HorizontalFov(Camera camera) => Camera.VerticalToHorizontalFieldOfView(camera.fieldOfView, camera.aspect);

        [Fact]
        public void TheSessionsVehicleIsBuiltFromItsPiecesWithItsPartsFoundByType()
        {
            using var simulator = new Simulator();
            var vehicle = simulator.Resolve<IVehicleService>().Vehicle;

            Assert.Equal("Dragon8x8", vehicle.PlayerTransform.name);
            Assert.Equal(VehicleClass.C, vehicle.VehicleConfiguration.VehicleClass);
            Assert.True(vehicle.MainVehicle.IsReady());
            // The vehicle has one camera pivot, "Driver", and nine external pivots, which the
            // pivot actions index from 0 to 8.
            Assert.Equal(new[] { "Driver" }, vehicle.MainVehicle.GetComponentByPiece<CameraPivotDescriptor>(PieceType.CAMERA_PIVOT).pivots.Select(p => p.name));
            Assert.Equal(9, vehicle.MainVehicle.GetComponentByPiece<CameraPivotDescriptor>(PieceType.EXTERNAL_CAMERA_PIVOTS).pivots.Count);
            Assert.NotNull(vehicle.MainVehicle.GetComponentByPiece<VehicleGraphics>(PieceType.GRAPHIC).VehicleMeshRenderer);

            var lights = vehicle.MainVehicle.GetInteriorComponent<VehicleLightComponent>();
            var toggled = new List<(int, bool)>();
            lights.onUpdateLightFromNetwork += (type, on) => toggled.Add((type, on));
            // Turning on the beams reports once through onUpdateLightFromNetwork, with the light
            // type as an int.
            vehicle.MainVehicle.GetInteriorComponent<IVehicleLight>().ToggleLight(VehicleLightType.Beams, true);
            Assert.Equal(new[] { ((int)VehicleLightType.Beams, true) }, toggled);
            // The vehicle has no turret: Has and TryGet answer false, and Get throws
            // KeyNotFoundException rather than returning null.
            Assert.False(vehicle.MainVehicle.HasInteriorComponent<ITurret>());
            Assert.False(vehicle.MainVehicle.TryGetInteriorComponent<ITurret>(out _));
            Assert.Throws<KeyNotFoundException>(() => vehicle.MainVehicle.GetInteriorComponent<ITurret>());

            var seat = new GameObject("Station1").transform;
            // Spawning station 1 parents the seat under "Commander", at the point the player
            // transform maps (0.7, 1.6, 2.6) to.
            simulator.Resolve<IVehicleService>().SpawnerManager.SpawnAtPlayer(1, seat);
            Assert.Equal("Commander", seat.parent.name);
            Assert.Equal(vehicle.PlayerTransform.TransformPoint(new Vector3(0.7f, 1.6f, 2.6f)), seat.position);
        }

        [Fact]
        public void WithOneScreenTheLogicCameraIsOneCameraWithTheConfiguredFieldOfViewOnTheDrivingPivot()
        {
            using var simulator = new Simulator();
            // With one screen the camera has 60 degrees horizontal over the full viewport and clip
            // planes of 0.1 to 2000, is tagged MainCamera with the audio listener, and is Enviro's
            // camera.
            var camera = Assert.Single(simulator.Camera.SimulationCameras).Cam;

            Assert.Equal("Driver", simulator.Camera.transform.parent.name);
            Assert.Equal(60f, HorizontalFov(camera), 3);
            Assert.Equal(new Rect(0, 0, 1, 1), camera.rect);
            Assert.Equal(0.1f, camera.nearClipPlane);
            Assert.Equal(2000f, camera.farClipPlane);
            Assert.Equal("MainCamera", camera.tag);
            Assert.NotNull(camera.GetComponent<AudioListener>());
            Assert.Same(camera, EnviroManager.instance.Camera);
        }

        [Fact]
        public void WithThreeScreensTheCamerasSitSideBySideSharingTheFieldOfView()
        {
            using var simulator = new Simulator(3);
            var cameras = simulator.Camera.SimulationCameras.Select(c => c.Cam).ToList();

            Assert.Equal(3, cameras.Count);
            // Three screens of 50 degrees each turn to -50, 0 and 50 degrees and take a third of
            // the viewport each; DeltaAngle maps a local yaw of 310 to -50.
            Assert.All(cameras, c => Assert.Equal(50f, HorizontalFov(c), 3));
            Assert.Equal(new[] { -50f, 0f, 50f }, cameras.Select(c => Mathf.DeltaAngle(0, c.transform.localEulerAngles.y)).Select(y => (float)Math.Round(y, 3)));
            Assert.Equal(new[] { 0f, 1f / 3, 2f / 3 }, cameras.Select(c => c.rect.x));
            Assert.All(cameras, c => Assert.Equal(1f / 3, c.rect.width));
            // Only the middle camera is MainCamera, carries the one AudioListener and is Enviro's
            // camera.
            Assert.Equal(new[] { "Untagged", "MainCamera", "Untagged" }, cameras.Select(c => c.tag));
            Assert.Same(cameras[1], EnviroManager.instance.Camera);
            Assert.Single(cameras, c => c.GetComponent<AudioListener>() != null);
        }

        [Fact]
        public void AScreensFieldOfViewOverrideShapesItsOffAxisProjection()
        {
            using var session = new HostSession(prepare: world =>
            {
                world.SetApplicationInfo("HardwardSettings", "<ScreensCount>2</ScreensCount>");
                var vehicle = Path.Combine(world.DataPath, "Data/Vehicles/Dragon8x8.asset.json");
                // Adds a "2" entry before the "3" entry in the vehicle data: Main with defaults,
                // and MainRight overriding its horizontal field of view to 40.
                File.WriteAllText(vehicle, File.ReadAllText(vehicle).Replace(@"""3"": {", @"""2"": { ""screenConfigurations"": [ { ""_screenPos"": ""Main"" },
                    { ""_screenPos"": ""MainRight"", ""_overrideConfiguration"": { ""_fovOverride"": true, ""_hFov"": 40 } } ] }, ""3"": {"));
            });
            var mainRight = ((LogicCamera)session.Resolve<ICameraService>().LogicCamera).SimulationCameras[1].Cam;

            Assert.Equal(40f, HorizontalFov(mainRight), 3);
            // For 40 degrees the projection's [0,0] term is 1 / tan(20°), about 2.747.
            Assert.Equal(1f / Mathf.Tan(20f * Mathf.Deg2Rad), mainRight.projectionMatrix[0, 0], 4);
        }

        [Fact]
        public void ThePivotActionsMoveTheLogicCameraToTheExternalAndDrivingPivots()
        {
            using var simulator = new Simulator();
            var external = simulator.Vehicle.GetComponentByPiece<CameraPivotDescriptor>(PieceType.EXTERNAL_CAMERA_PIVOTS).pivots;

            // Each external action parents the camera to that pivot, at its position with no local
            // rotation; Driving returns it to "Driver".
            simulator.Press(RewiredActions.Camera.External3);
            Assert.Same(external[3].transform, simulator.Camera.transform.parent);
            Assert.Equal(external[3].transform.position, simulator.Camera.transform.position);
            Assert.Equal(Quaternion.identity, simulator.Camera.transform.localRotation);

            simulator.Press(RewiredActions.Camera.External8);
            Assert.Same(external[8].transform, simulator.Camera.transform.parent);

            simulator.Press(RewiredActions.Camera.Driving);
            Assert.Equal("Driver", simulator.Camera.transform.parent.name);
        }

        [Fact]
        public void TheGainAndZoomActionsChangeTheCameraAndAnUnsupportedParameterIsRefused()
        {
            // Only GAIN and ZOOM are made adjustable here.
            using var simulator = new Simulator(1, CameraParametersEnum.GAIN, CameraParametersEnum.ZOOM);
            var parameters = simulator.Camera.LogicCameraParameters;
            var camera = simulator.Camera.SimulationCameras[0].Cam;

            // Gain steps by 0.1 from 0.5: two presses give 0.7 with a colour contrast of 40, and
            // one press down gives 0.6.
            simulator.Press(RewiredActions.Camera.GainUp);
            simulator.Press(RewiredActions.Camera.GainUp);
            Assert.Equal(0.7f, parameters.Gain, 5);
            Assert.Equal(40f, simulator.Colour.contrast.value, 3);
            simulator.Press(RewiredActions.Camera.GainDown);
            Assert.Equal(0.6f, parameters.Gain, 5);

            // Zoom 0.6 over the 30 to 90 degree range around the 60-degree field gives 30 + 0.6 ×
            // 60 = 66 degrees.
            simulator.Press(RewiredActions.Camera.ZoomUp);
            Assert.Equal(0.6f, parameters.Zoom, 5);
            Assert.Equal(66f, HorizontalFov(camera), 3);
            Assert.Equal(66.0, parameters.HorizontalFov, 3);

            // Brightness is not configured, so ChangePostProcess refuses it, and the Brightness
            // and Polarity actions leave offset, exposure and polarity at their starting values.
            Assert.False(simulator.Resolve<ICameraService>().ChangePostProcess(CameraParametersEnum.BRIGHTNESS, 1f));
            simulator.Press(RewiredActions.Camera.BrightnessUp);
            simulator.Press(RewiredActions.Camera.Polarity);
            Assert.Equal(0.5f, parameters.Offset);
            Assert.Equal(0f, simulator.Colour.postExposure.value);
            Assert.Equal(0, parameters.Polarity);
            Assert.Equal(0, simulator.Volume<CameraPolarityVolume>().invertColors.value);
        }

        [Fact]
        public void WithThreeScreensZoomSpreadsTheCamerasEdgeToEdge()
        {
            using var simulator = new Simulator(3, CameraParametersEnum.ZOOM);

            // One ZoomDown moves zoom from 0.5 to 0.4, just as one ZoomUp moves it to 0.6 in the
            // test above.
            simulator.Press(RewiredActions.Camera.ZoomDown);

            // 150 degrees zoomed to 0.4 of 75..225 is 135: 45 a screen.
            var cameras = simulator.Camera.SimulationCameras.Select(c => c.Cam).ToList();
            Assert.All(cameras, c => Assert.Equal(45f, HorizontalFov(c), 3));
            // The cameras stay edge to edge: yaws of -45, 0 and 45 degrees match their 45-degree
            // widths.
            Assert.Equal(new[] { -45f, 0f, 45f }, cameras.Select(c => (float)Math.Round(Mathf.DeltaAngle(0, c.transform.localEulerAngles.y), 3)));
        }

        [Fact]
        public void TheCameraKeysAreWrittenEveryPhysicsStepAndAMissingKeyRaisesTheDatabusError()
        {
            using var simulator = new Simulator(1, CameraParametersEnum.GAIN);
            var bus = simulator.Resolve<IDatabusService>();
            int writes = 0, changes = 0;
            // Write subscribers run on every write; change subscribers run only when the value
            // differs.
            bus.SubscribeToWrite(DatabusChannel.Camera, DataBusKey.Gain, _ => writes++);
            bus.SubscribeToChange(DatabusChannel.Camera, DataBusKey.Gain, _ => changes++);
            float start = Time.fixedTime;

            simulator.World.Frames(10);

            // Gain is written once per physics step, so writes equal the fixed steps elapsed, e.g.
            // 0.2 s of fixed time at a 0.02 s step gives 10.
            Assert.Equal((int)Math.Round((Time.fixedTime - start) / Time.fixedDeltaTime), writes);
            Assert.True(writes >= 10);
            // No change fires while gain stays at 0.5; GainSupported is true and ZoomSupported
            // false because only GAIN was configured.
            Assert.Equal(0, changes);
            Assert.Equal(0.5f, bus.Read<float>(DatabusChannel.Camera, DataBusKey.Gain));
            Assert.True(bus.Read<bool>(DatabusChannel.Camera, DataBusKey.GainSupported));
            Assert.False(bus.Read<bool>(DatabusChannel.Camera, DataBusKey.ZoomSupported));
            Assert.Equal(simulator.Camera.transform.position.y, bus.Read<float>(DatabusChannel.Camera, DataBusKey.PositionY));

            // The press and two frames yield exactly one change, to 0.6.
            simulator.Press(RewiredActions.Camera.GainUp);
            simulator.World.Frames(2);
            Assert.Equal(1, changes);
            Assert.Equal(0.6f, bus.Read<float>(DatabusChannel.Camera, DataBusKey.Gain), 5);

            // Vehicle speed is on the bus and reads without an error log; Pitch is not, so reading
            // it returns 0 and logs Error 100.0.
            Assert.Equal(0f, bus.Read<float>(DatabusChannel.Vehicle, DataBusKey.CurrentVehicleSpeed));
            Assert.False(simulator.World.Logged(LogType.Error, "Channel [Vehicle]"));
            Assert.Equal(0f, bus.Read<float>(DatabusChannel.Vehicle, DataBusKey.Pitch));
            Assert.True(simulator.World.Logged(LogType.Error, "[Error 100.0] Channel [Vehicle] Key [Pitch] Not found on bus"));
            // Reading the float Gain as an int returns 0 and logs Error 100.1 instead of throwing.
            Assert.Equal(0, bus.Read<int>(DatabusChannel.Camera, DataBusKey.Gain));
            Assert.True(simulator.World.Logged(LogType.Error, "[Error 100.1] Channel [Camera] Key [Gain] Cannot convert value from System.Single to System.Int32."));
        }

        [Fact]
        public void TheVehiclesVelocityIsItsSpeedOnTheBusStartsItsEngineSoundAndGoesToTheMotionPlatformInG()
        {
            using var simulator = new Simulator();
            // Listens on the loopback port VPCxcOutput sends to; the 2000 ms timeout makes Receive
            // throw if nothing arrives.
            using var platform = new UdpClient(new IPEndPoint(IPAddress.Loopback, VPCxcOutput.defaultPort)) { Client = { ReceiveTimeout = 2000 } };
            var body = simulator.Vehicle.GetComponentByPiece<Rigidbody>(PieceType.PHYSIC);
            body.GetComponent<VPCxcOutput>().sendAngularData = true;

            // Speeding up by 4.9 m/s² forward and turning at 0.2 rad/s.
            body.angularVelocity = new Vector3(0f, 0.2f, 0f);
            for (int step = 1; step <= 3; step++)
            {
                // Velocity grows by 4.9·dt each step, e.g. at dt = 0.02 it is 0.098, 0.196 and
                // 0.294 m/s.
                body.velocity = body.transform.forward * (4.9f * Time.fixedDeltaTime * step);
                simulator.World.Frames(1);
            }
            byte[] last = null;
            // Reads at least one packet and keeps the last one queued; each packet must come from
            // the port 20 above the default.
            while (platform.Available > 0 || last == null)
            {
                IPEndPoint from = null;
                last = platform.Receive(ref from);
                Assert.Equal(VPCxcOutput.defaultPort + 20, from.Port);
            }

            // The 24 bytes are six floats: the first is the acceleration in g, 4.9 / 9.80665 ≈
            // 0.4997 with a negative sign, and the fourth is the 0.2 rad/s turn.
            Assert.Equal(24, last.Length);
            var data = Array.ConvertAll(new[] { 0, 1, 2, 3, 4, 5 }, i => BitConverter.ToSingle(last, i * 4));
            Assert.Equal(-0.4997f, data[0], 3);
            Assert.Equal(new[] { 0f, 0f, 0.2f, 0f, 0f }, data[1..]);

            // The bus speed is the body's speed, and the one AudioSource under the player
            // transform is the looping engine sound.
            Assert.Equal(body.velocity.magnitude, simulator.Resolve<IDatabusService>().Read<float>(DatabusChannel.Vehicle, DataBusKey.CurrentVehicleSpeed));
            var engine = Assert.Single(simulator.Vehicle.PlayerTransform.GetComponentsInChildren<AudioSource>());
            Assert.Same(simulator.Vehicle.PlayerTransform, engine.transform.parent);
            Assert.Equal(("Dragon8x8Engine", true, 50f, 5f), (engine.clip.name, engine.loop, engine.maxDistance, engine.minDistance));
            Assert.InRange(engine.volume, 0.65f, 0.75f);
        }

        /// <summary>A component writer that keeps the calls it gets, a run of steps as one.</summary>
        private sealed class ProbeWriter : IDatabusComponentWriter
        {
            public readonly List<string> Calls = new List<string>();
            public void Inject(IDatabusService databusService) => Calls.Add("Inject");
            public void Initialize() => Calls.Add("Initialize");
            /// <summary>
            /// Consecutive steps are stored as one FixedUpdate, so the list does not depend on how
            /// many steps ran.
            /// </summary>
            public void FixedUpdate() { if (Calls.Last() != "FixedUpdate") Calls.Add("FixedUpdate"); }
            public void Dispose() => Calls.Add("Dispose");
        }

        [Fact]
        public void AWriterMadeWhileTheSimulationRunsStartsItsWritersAtOnceAndDisposesThemWhenItEnds()
        {
            using var session = new HostSession();
            // Instantiating through the host resolver creates the writer inside the running
            // session.
            var writer = session.Host.Instantiate((GameObject)AssetFiles.Load("Prefabs/Services/DatabusWriter")).GetComponent<DatabusWriter>();
            var probe = new ProbeWriter();

            // Added while the simulation runs, the writer is injected and initialized at once and
            // then stepped; stopping the session disposes it.
            writer.AddWriter(probe);
            session.World.Frames(2);
            session.Stop();

            Assert.Equal(new[] { "Inject", "Initialize", "FixedUpdate", "Dispose" }, probe.Calls);
            // Unity's bool conversion on Object is false once the writer's object has been
            // destroyed.
            Assert.False(writer);
        }

        [Fact]
        public void TheBusKeepsTheLastValueAndCallsItsSubscribersUntilTheyLeave()
        {
            using var simulator = new Simulator();
            var bus = simulator.Resolve<IDatabusService>();
            var written = new List<object>();
            var changed = new List<object>();
            Action<DatabusObject> onWrite = o => written.Add(o.Value), onChange = o => changed.Add(o.Value);
            bus.SubscribeToWrite(DatabusChannel.UI, DataBusKey.Yaw, onWrite);
            bus.SubscribeToChange(DatabusChannel.UI, DataBusKey.Yaw, onChange);

            // Writing 1.0, 1.0 and 2.0 gives three writes but only two changes, since the repeat
            // is no change; after unsubscribing, 3.0 reaches neither list but is still the value
            // read.
            foreach (var value in new[] { 1.0, 1.0, 2.0 }) bus.Write(DatabusChannel.UI, DataBusKey.Yaw, new DatabusObject(DatabusChannel.UI, DataBusKey.Yaw, value));
            bus.UnsubscribeFromWrite(DatabusChannel.UI, DataBusKey.Yaw, onWrite);
            bus.UnsubscribeFromChange(DatabusChannel.UI, DataBusKey.Yaw, onChange);
            bus.Write(DatabusChannel.UI, DataBusKey.Yaw, new DatabusObject(DatabusChannel.UI, DataBusKey.Yaw, 3.0));

            Assert.Equal(new object[] { 1.0, 1.0, 2.0 }, written);
            Assert.Equal(new object[] { 1.0, 2.0 }, changed);
            Assert.Equal(3.0, bus.Read<double>(DatabusChannel.UI, DataBusKey.Yaw));
            Assert.False(simulator.World.Logged(LogType.Error, "Channel [UI]"));
            // A channel never written to logs "Not found on bus", while UI, which holds Yaw, logs
            // nothing.
            bus.Read<double>(DatabusChannel.Environment, DataBusKey.Yaw);
            Assert.True(simulator.World.Logged(LogType.Error, "Channel [Environment] Key [Yaw] Not found on bus"));
        }
    }
}
