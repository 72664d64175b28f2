/*
 * Recorder and player pairs for vehicle parts. Each recorder finds its part in
 * DefaultConfiguration and is dropped when the part is absent. Each player's ReadSample must read
 * exactly what its recorder's WriteSample wrote, in the same order and with the same types;
 * otherwise, later frames in that section are misread. Some players implement the live interface
 * (IVehiclePhysics, IGeolocalization, IInclination, IDirectionalVelocityComponent) and expose the
 * recorded values through it. Others register with the replay vehicle service in OnInitPlayer, or
 * drive a component on the replayed object.
 */
using System.IO;
using Dalvovo.Application.PS.Services;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.PI.Replay.Services
{
    /// <summary>
    /// Records, on the root of a configurable vehicle, the speed its physics part reports (zero
    /// without one).
    /// </summary>
    public class ReplayRootVehicleRecorder : BaseRecorder
    {
        private ConfigurableVehicle _vehicle;

        public override RecorderID ID => RecorderID.ROOT_VEHICLE;

        /// <summary>
        /// Only the object itself is searched, not its children.
        /// </summary>
        public override void DefaultConfiguration() => _vehicle = GetComponent<ConfigurableVehicle>();

        public override bool ShouldAddRecorder() => _vehicle != null;

        protected override void WriteSample(BinaryWriter writer)
            => writer.Write(_vehicle.TryGetInteriorComponent(out IVehiclePhysics physics) ? physics.CurrentSpeed : 0f);
    }

    /// <summary>
    /// Gives the replay its vehicle, and its recorded speed as the vehicle's physics state.
    /// </summary>
    public class ReplayRootVehiclePlayer : BaseReplayPlayer<float>, IVehiclePhysics
    {
        private IReplayVehicleService _replayVehicleService;

        /// <summary>
        /// Keeps the last applied speed. Frames with no recorded sample leave it unchanged.
        /// </summary>
        public float CurrentSpeed { get; private set; }
        public Transform Transform => transform;

        /// <summary>
        /// OnInitPlayer dereferences this service, so injection has to happen before InitPlayer.
        /// </summary>
        [Inject]
        public void Resolve(IReplayVehicleService replayVehicleService) => _replayVehicleService = replayVehicleService;

        /// <summary>
        /// Runs after all frames are read, and hands this object's vehicle to the replay vehicle
        /// service.
        /// </summary>
        protected override void OnInitPlayer() => _replayVehicleService.RootVehicle = GetComponent<ConfigurableVehicle>();

        protected override float ReadSample(BinaryReader reader) => reader.ReadSingle();

        protected override void Apply(float sample) => CurrentSpeed = sample;
    }

    /// <summary>
    /// Records whether the vehicle's graphic is shown.
    /// </summary>
    public class ReplayGraphicVehicleRecorder : BaseRecorder
    {
        private VehicleGraphics _graphics;

        public override RecorderID ID => RecorderID.GRAPHIC_VEHICLE;

        public override void DefaultConfiguration() => _graphics = GetComponent<VehicleGraphics>();

        public override bool ShouldAddRecorder() => _graphics != null;

        /// <summary>
        /// Uses activeSelf rather than activeInHierarchy, so an object is recorded as shown even
        /// when a parent hides it.
        /// </summary>
        protected override void WriteSample(BinaryWriter writer) => writer.Write(_graphics.gameObject.activeSelf);
    }

    /// <summary>
    /// Gives the replay its vehicle graphic and shows or hides it as recorded.
    /// </summary>
    public class ReplayGraphicVehiclePlayer : BaseReplayPlayer<bool>
    {
        private IReplayVehicleService _replayVehicleService;

        [Inject]
        public void Resolve(IReplayVehicleService replayVehicleService) => _replayVehicleService = replayVehicleService;

        protected override void OnInitPlayer() => _replayVehicleService.GraphicVehicle = GetComponent<VehicleGraphics>();

        protected override bool ReadSample(BinaryReader reader) => reader.ReadBoolean();

        /// <summary>
        /// The recorder read VehicleGraphics from its own object, so the object toggled here is the
        /// one whose state was recorded.
        /// </summary>
        protected override void Apply(bool sample) => gameObject.SetActive(sample);
    }

    /// <summary>
    /// Records the vehicle's geographic position.
    /// </summary>
    public class ReplayGeolocalizationVehicleRecorder : BaseRecorder
    {
        private IGeolocalization _geolocalization;

        public override RecorderID ID => RecorderID.GEOLOCALIZATION_VEHICLE;

        /// <summary>
        /// The true argument includes inactive children in the search.
        /// </summary>
        public override void DefaultConfiguration() => _geolocalization = GetComponentInChildren<IGeolocalization>(true);

        public override bool ShouldAddRecorder() => _geolocalization != null;

        protected override void WriteSample(BinaryWriter writer)
        {
            writer.Write(_geolocalization.Latitude);
            writer.Write(_geolocalization.Longitude);
            writer.Write(_geolocalization.Altitude);
            // Three doubles (24 bytes), then a length-prefixed string. ReadString in the player
            // consumes that prefix.
            writer.Write(_geolocalization.FormattedLastUpdateTime);
        }
    }

    /// <summary>
    /// The replayed vehicle's geographic position, as recorded.
    /// </summary>
    public class ReplayGeolocalizationVehiclePlayer : BaseReplayPlayer<(double, double, double, string)>, IGeolocalization
    {
        public double Latitude { get; private set; }
        public double Longitude { get; private set; }
        public double Altitude { get; private set; }
        public string FormattedLastUpdateTime { get; private set; }

        protected override (double, double, double, string) ReadSample(BinaryReader reader)
            => (reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble(), reader.ReadString());

        /// <summary>
        /// Tuple deconstruction sets all four properties from one sample.
        /// </summary>
        protected override void Apply((double, double, double, string) sample)
            => (Latitude, Longitude, Altitude, FormattedLastUpdateTime) = sample;
    }

    /// <summary>
    /// Records the vehicle's attitude.
    /// </summary>
    public class ReplayInclinationVehicleRecorder : BaseRecorder
    {
        private IInclination _inclination;

        public override RecorderID ID => RecorderID.INCLINATION_VEHICLE;

        /// <summary>
        /// The search includes inactive children.
        /// </summary>
        public override void DefaultConfiguration() => _inclination = GetComponentInChildren<IInclination>(true);

        public override bool ShouldAddRecorder() => _inclination != null;

        protected override void WriteSample(BinaryWriter writer)
        {
            // Three doubles per frame, read back in the order pitch, roll, yaw.
            writer.Write(_inclination.Pitch);
            writer.Write(_inclination.Roll);
            writer.Write(_inclination.Yaw);
        }
    }

    /// <summary>
    /// The replayed vehicle's attitude, as recorded.
    /// </summary>
    public class ReplayInclinationVehiclePlayer : BaseReplayPlayer<(double, double, double)>, IInclination
    {
        public double Pitch { get; private set; }
        public double Roll { get; private set; }
        public double Yaw { get; private set; }

        protected override (double, double, double) ReadSample(BinaryReader reader)
            => (reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble());

        protected override void Apply((double, double, double) sample) => (Pitch, Roll, Yaw) = sample;
    }

    /// <summary>
    /// Records the vehicle's velocity in the east, north, down frame and its heading.
    /// </summary>
    public class ReplayDirectionalVelocityVehicleRecorder : BaseRecorder
    {
        private IDirectionalVelocityComponent _velocity;

        public override RecorderID ID => RecorderID.DIRECTIONAL_VELOCITY_VEHICLE;

        /// <summary>
        /// The search includes inactive children.
        /// </summary>
        public override void DefaultConfiguration() => _velocity = GetComponentInChildren<IDirectionalVelocityComponent>(true);

        public override bool ShouldAddRecorder() => _velocity != null;

        protected override void WriteSample(BinaryWriter writer)
        {
            // Four doubles, 32 bytes per frame. The player's tuple takes them in this order.
            writer.Write(_velocity.EastFrameVelocity);
            writer.Write(_velocity.NorthFrameVelocity);
            writer.Write(_velocity.DownFrameVelocity);
            writer.Write(_velocity.HeadingPosition);
        }
    }

    /// <summary>
    /// The replayed vehicle's velocity and heading, as recorded.
    /// </summary>
    public class ReplayDirectionalVelocityVehiclePlayer : BaseReplayPlayer<(double, double, double, double)>, IDirectionalVelocityComponent
    {
        public double EastFrameVelocity { get; private set; }
        public double NorthFrameVelocity { get; private set; }
        public double DownFrameVelocity { get; private set; }
        public double HeadingPosition { get; private set; }

        protected override (double, double, double, double) ReadSample(BinaryReader reader)
            => (reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble());

        protected override void Apply((double, double, double, double) sample)
            => (EastFrameVelocity, NorthFrameVelocity, DownFrameVelocity, HeadingPosition) = sample;
    }

    /// <summary>
    /// Records the body's velocities.
    /// </summary>
    public class ReplayPhysicsRecorder : BaseRecorder
    {
        private Rigidbody _rigidbody;

        public override RecorderID ID => RecorderID.PHYSICS;

        public override void DefaultConfiguration() => _rigidbody = GetComponent<Rigidbody>();

        public override bool ShouldAddRecorder() => _rigidbody != null;

        /// <summary>
        /// Linear velocity x, y, z, then angular velocity x, y, z: six floats, 24 bytes per frame.
        /// </summary>
        protected override void WriteSample(BinaryWriter writer)
        {
            writer.Write(_rigidbody.velocity.x);
            writer.Write(_rigidbody.velocity.y);
            writer.Write(_rigidbody.velocity.z);
            writer.Write(_rigidbody.angularVelocity.x);
            writer.Write(_rigidbody.angularVelocity.y);
            writer.Write(_rigidbody.angularVelocity.z);
        }
    }

    /// <summary>
    /// Sets the replayed body's velocities as recorded; a paused replay holds it still.
    /// </summary>
    public class ReplayPhysicsPlayer : BaseReplayPlayer<(Vector3 velocity, Vector3 angularVelocity)>
    {
        private Rigidbody _rigidbody;
        /// <summary>
        /// Holds the last applied sample, so that Unpause can restore the velocities that Pause
        /// cleared.
        /// </summary>
        private (Vector3 velocity, Vector3 angularVelocity) _current;

        protected override void OnInitPlayer() => _rigidbody = GetComponent<Rigidbody>();

        protected override (Vector3 velocity, Vector3 angularVelocity) ReadSample(BinaryReader reader)
            => (new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()),
                new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()));

        protected override void Apply((Vector3 velocity, Vector3 angularVelocity) sample)
        {
            _current = sample;
            // The sample is stored before this check. An object without a Rigidbody keeps the
            // value but sets nothing.
            if (_rigidbody == null)
                return;
            _rigidbody.velocity = sample.velocity;
            _rigidbody.angularVelocity = sample.angularVelocity;
        }

        /// <summary>
        /// Clears the velocities but keeps _current. For example, a body moving at (5, 0, 0) stops,
        /// and Unpause sets (5, 0, 0) again. If no frame has been applied yet, _current holds zero
        /// vectors.
        /// </summary>
        public override void Pause()
        {
            if (_rigidbody == null)
                return;
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
        }

        public override void Unpause() => Apply(_current);
    }

    /// <summary>
    /// Records the turret's elevation and azimuth.
    /// </summary>
    public class ReplayTurretTransformRecorder : BaseRecorder
    {
        private ITurret _turret;

        public override RecorderID ID => RecorderID.TURRET_TRANSFORM;

        /// <summary>
        /// The turret may be on an inactive child, since inactive children are searched.
        /// </summary>
        public override void DefaultConfiguration() => _turret = GetComponentInChildren<ITurret>(true);

        public override bool ShouldAddRecorder() => _turret != null;

        protected override void WriteSample(BinaryWriter writer)
        {
            // The player reads these back as two singles, in the order elevation, azimuth.
            writer.Write(_turret.Elevation);
            writer.Write(_turret.Azimuth);
        }
    }

    /// <summary>
    /// Turns the replayed object's turret as recorded.
    /// </summary>
    public class ReplayTurretTransformPlayer : BaseReplayPlayer<(float elevation, float azimuth)>
    {
        private ITurret _turret;

        /// <summary>
        /// Found once after the frames are read. Apply relies on this reference.
        /// </summary>
        protected override void OnInitPlayer() => _turret = GetComponentInChildren<ITurret>(true);

        protected override (float elevation, float azimuth) ReadSample(BinaryReader reader)
            => (reader.ReadSingle(), reader.ReadSingle());

        /// <summary>
        /// With no turret found, the null-conditional skips the call and the sample has no effect.
        /// </summary>
        protected override void Apply((float elevation, float azimuth) sample)
            => _turret?.SetRotation(sample.elevation, sample.azimuth);
    }
}
