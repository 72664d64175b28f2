using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// The vehicle of a replay: the replay players hand over the replayed root and graphic
    /// vehicles as they are spawned. A replayed vehicle is never respawned, so there is no
    /// spawner.
    /// </summary>
    public class ReplayVehicleService : BaseService, IReplayVehicleService
    {
        private readonly VehicleFactory _vehicleFactory;

        public IVehicle Vehicle { get; private set; }
        public ISpawnerManager SpawnerManager => null;
        public VehicleGraphics GraphicVehicle { private get; set; }

        public ConfigurableVehicle RootVehicle
        {
            set => Vehicle = _vehicleFactory.Create(value);
        }

        public ReplayVehicleService(VehicleFactory vehicleFactory)
        {
            _vehicleFactory = vehicleFactory;
        }

        public override void Initialize()
        {
            RaiseServiceReady(this);
        }

        public override void Shutdown()
        {
            Vehicle = null;
            GraphicVehicle = null;
        }
    }
}
