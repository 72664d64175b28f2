/*
 * Asset mapping VehicleComponents keys to VehicleComponent assets. SceneVehicleDatabaseService
 * looks components up by these keys. Nothing here checks that a key matches the asset's own id
 * field.
 */
using Dalvovo.Utils;
using UnityEngine;
namespace Dalvovo.Application.PS.Services
{
    [CreateAssetMenu(fileName = "VehicleComponentsDatabase", menuName = "ScriptableObjects/VehicleComponentsDatabase", order = 1)]
    public class VehicleComponentsDatabase : ScriptableObject
    {
        [SerializeField] private SerializableDictionary<VehicleComponents, VehicleComponent> database = new SerializableDictionary<VehicleComponents, VehicleComponent>();
        public SerializableDictionary<VehicleComponents, VehicleComponent> Database => database;
    }
}
