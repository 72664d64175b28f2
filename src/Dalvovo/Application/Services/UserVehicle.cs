/*
 * Asset created in the editor that describes one user vehicle: its enum key, its component list
 * and its vehicle configuration, exposed read-only through IUserVehicle.
 */
using System.Collections.Generic;
using Dalvovo.Application.PS.Services;
using UnityEngine;
using UnityEngine.Serialization;

namespace Dalvovo.Application.Services
{
    [CreateAssetMenu(fileName = "UserVehicle", menuName = "ScriptableObjects/UserVehicle", order = 1)]
    public class UserVehicle : ScriptableObject, IUserVehicle
    {
        [SerializeField] private UserVehicles _id;
        [SerializeField] private List<VehicleComponents> _componentUserVehicles;
        [SerializeField] private VehicleConfiguration _vehicleConfiguration;
        
        public UserVehicles Id => _id;
        /// <summary>
        /// Returns the serialized list itself, so a caller that changes it changes the asset's
        /// data.
        /// </summary>
        public List<VehicleComponents> ComponentUserVehicles => _componentUserVehicles;
        public IVehicleConfiguration VehicleConfiguration => _vehicleConfiguration;
    }
}
