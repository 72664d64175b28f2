/*
 * Turns a user's vehicle into the VehicleComponent assets the scene can use. Ids come from the
 * injected vehicle database service and are looked up in the serialized component database.
 */
using Dalvovo.Application.Services;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using VContainer;
namespace Dalvovo.Application.PS.Services
{
    public class SceneVehicleDatabaseService : BaseMonoService, ISceneVehicleDatabaseService
    {
        private IVehicleDatabaseService _vehicleDatabaseService;
        [SerializeField] private VehicleComponentsDatabase _vehicleComponentsDatabase;

        [Inject]
        private void Resolve(IVehicleDatabaseService vehicleDatabaseService)
        {
            _vehicleDatabaseService = vehicleDatabaseService;
        }

        public override void Initialize()
        {
            RaiseServiceReady(this);
        }

        public override void Shutdown()
        {
        }

        /// <summary>
        /// Result order follows the ids; ids missing from the database are skipped without warning,
        /// so the list can be empty.
        /// </summary>
        public List<VehicleComponent> GetComponentsUserVehicle(UserVehicles userVehicles)
        {
            var items = new List<VehicleComponent>();
            foreach (var component in _vehicleDatabaseService.GetComponentsUserVehicleIds(userVehicles))
            {
                if (_vehicleComponentsDatabase.Database.TryGetValue(component, out var vehicle))
                    items.Add(vehicle);
            }
            return items;
        }
    }
}
