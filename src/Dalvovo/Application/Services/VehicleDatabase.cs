/*
 * Asset that maps each UserVehicles key to its UserVehicle asset, stored in a
 * SerializableDictionary so Unity can serialize the mapping.
 */
using Dalvovo.Utils;
using UnityEngine;

namespace Dalvovo.Application.Services
{
    [CreateAssetMenu(fileName = "VehicleDatabase", menuName = "ScriptableObjects/VehicleDatabase", order = 1)]
    public class VehicleDatabase : ScriptableObject
    {
        [SerializeField] private SerializableDictionary<UserVehicles, UserVehicle> database = new();
        
        public SerializableDictionary<UserVehicles, UserVehicle> Database => database;
    }
}
