/*
 * Looks up vehicle data by UserVehicles key in an assigned VehicleDatabase asset. GetVehicle is
 * the one lookup the other queries build on: component lists are copied with ToList, and screen
 * configurations are found by parsing a vehicle name string and then indexing the vehicle's
 * configuration by screen count. A missing vehicle or screen count gives null, while an
 * unparseable name throws.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Dalvovo.Application.PS.Services;
using UnityEngine;
using VContainer;

namespace Dalvovo.Application.Services
{
    public class VehicleDatabaseService : BaseMonoService, IVehicleDatabaseService
    {
        [SerializeField] private VehicleDatabase _vehicleDatabase;
        
        public override void Initialize()
        {
            DontDestroyOnLoad(gameObject);
            RaiseServiceReady(this);
        }

        public IUserVehicle GetVehicle(UserVehicles userVehicles)
        {
            // An absent key is logged as an error and returned as null rather than thrown.
            if (_vehicleDatabase.Database.TryGetValue(userVehicles, out var vehicleData))
                return vehicleData;
            
            Debug.LogError($"[{this}] No existe el vehículo con la clave {userVehicles}");
            return null;
        }

        public List<VehicleComponents> GetComponentsUserVehicleIds(UserVehicles userVehicles)
        {
            IUserVehicle userVehicle = GetVehicle(userVehicles);
            if (userVehicle == null)
                return null;
            var components = userVehicle.ComponentUserVehicles;
            // A copy is returned so callers cannot alter the asset's list. A missing vehicle or an
            // unset list gives null, not an empty list.
            return components == null
                ? null
                : components.ToList();
        }

        public ScreensConfiguration GetScreensConfiguration(int nScreens, string userVehicles)
        {
            var vehicleKey = GetUserVehicleKey(userVehicles);
            // A key that parses but has no database entry gives null too.
            var vehicle = GetVehicle(vehicleKey);
            // A screen count with no entry also gives null; for example, nScreens 3 when only 1
            // and 2 are configured.
            return vehicle == null || !vehicle.VehicleConfiguration.ScreensConfiguration.TryGetValue(nScreens, out var screensConfiguration)
                ? null
                : screensConfiguration;
        }

        
        private static UserVehicles GetUserVehicleKey(string userVehicles)
        {
            // Enum.TryParse also accepts numeric strings, so "2" parses even when no member has
            // that value. A name that does not parse throws instead of returning null.
            if (!UserVehicles.TryParse(userVehicles, out UserVehicles vehicleKey))
                throw new System.Exception($"{userVehicles} is not registered in {typeof(UserVehicles).FullName}");
            return vehicleKey;
        }
        
        public override void Shutdown()
        {
        }
    }
}
