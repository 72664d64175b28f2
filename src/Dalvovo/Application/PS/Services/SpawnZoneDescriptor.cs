/*
 * Groups the spawn points under one zone object and answers which point a vehicle class should
 * use. Initialize collects the child SpawnPointDescriptors. For each VehicleClass value, it keeps
 * the first point whose type lists that class in SpawnPointService.ValidVehicleClasses, and
 * GetSpawnPoint then looks the class up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PS.Services
{
    public class SpawnZoneDescriptor : MonoBehaviour
    {
        [SerializeField] private int _spawnPointIndex;

        private readonly Dictionary<VehicleClass, SpawnPointDescriptor> _spawnPointsByVehicleClass = new();

        private List<SpawnPointDescriptor> _spawnPoints;

        public int SpawnPointIndex => _spawnPointIndex;

        public void Initialize()
        {
            _spawnPoints = GetComponentsInChildren<SpawnPointDescriptor>().ToList();

            // Points are checked in hierarchy order, so when two points accept the same class the
            // earlier child wins; a point whose Type has no entry in the table throws
            // KeyNotFoundException.
            foreach (VehicleClass vehicleClass in Enum.GetValues(typeof(VehicleClass)))
            {
                foreach (SpawnPointDescriptor spawnPoint in _spawnPoints)
                {
                    if (SpawnPointService.ValidVehicleClasses[spawnPoint.Type].Contains(vehicleClass))
                    {
                        _spawnPointsByVehicleClass[vehicleClass] = spawnPoint;
                        break;
                    }
                }
            }
        }

        public SpawnPointDescriptor GetSpawnPoint(VehicleClass vehicleClass)
        {
            // An unsupported class is logged and gets the zone's first point, or null when the
            // zone has no points.
            if (!_spawnPointsByVehicleClass.ContainsKey(vehicleClass))
            {
                Debug.LogError($"[{this}] There is no spawn point in zone {SpawnPointIndex} that supports {vehicleClass} vehicle class.");
                return _spawnPoints.FirstOrDefault();
            }
            
            return _spawnPointsByVehicleClass[vehicleClass];
        }

        public List<SpawnPointDescriptor> GetSpawnPoints()
        {
            return _spawnPoints;
        }
    }
}
