using System;
using Dalvovo.Application.Managers.Session;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Makes the vehicle of the session from a configurable vehicle that already exists: the
    /// configuration is that of the user vehicle the session names.
    /// </summary>
    public class VehicleFactory
    {
        private readonly ISessionManager _sessionManager;
        private readonly IVehicleDatabaseService _vehicleDatabaseService;

        public VehicleFactory(ISessionManager sessionManager, IVehicleDatabaseService vehicleDatabaseService)
        {
            _sessionManager = sessionManager;
            _vehicleDatabaseService = vehicleDatabaseService;
        }

        public IVehicle Create(IConfigurableVehicle mainVehicle)
        {
            var userVehicle = Enum.Parse<UserVehicles>(_sessionManager.SimulatorInfo.Vehicle);
            return new PlayerVehicle(mainVehicle, _vehicleDatabaseService.GetVehicle(userVehicle).VehicleConfiguration);
        }
    }
}
