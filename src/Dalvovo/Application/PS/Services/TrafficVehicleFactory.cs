/*
 * Turns the traffic vehicle database into a fixed spawn quota per vehicle type for a given total,
 * then hands out vehicles one at a time until every quota is used. The constructor validates the
 * percentages, throwing on any bad total, and computes the plan. GetNextVehicle walks the plan in
 * order, counts spawns per type and picks a weighted random color for each vehicle.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Dalvovo.Application.PS.Services
{
    public class TrafficVehicleFactory
    {
        private readonly Dictionary<TrafficVehiclesId, CarType> _vehicleData;
        /// <summary>
        /// Planned count per type; the next field counts how many of each GetNextVehicle has
        /// already handed out.
        /// </summary>
        private readonly Dictionary<TrafficVehiclesId, int> _spawnPlan;
        private readonly Dictionary<TrafficVehiclesId, int> _spawnedCount;
        private readonly int _initialActiveLimit;

        public TrafficVehicleFactory(TrafficVehicleDatabase database, int totalToSpawn)
        {
            // Entries are copied into a new dictionary, while the CarType objects stay the asset's
            // own.
            _vehicleData = new(database.GetVehicles());
            _spawnPlan = new();
            _spawnedCount = new();

            ValidateVehiclePercentages();
            CalculateSpawnPlan(totalToSpawn);
        }

        private void ValidateVehiclePercentages()
        {
            // Vehicles
            int totalVehiclePercent = _vehicleData.Values.Sum(v => v.Percent);
            if (totalVehiclePercent != 100)
            {
                throw new System.InvalidOperationException(
                    $"Vehicle percentage total is {totalVehiclePercent}%, but it must be exactly 100%.");
            }

            // Colors per vehicle
            foreach (var kvp in _vehicleData)
            {
                TrafficVehiclesId type = kvp.Key;
                List<ColorOption> colors = kvp.Value.ColorOptions;
                // A null color list counts as 0 and so fails the check.
                int totalColorPercent = colors?.Sum(c => c.Percent) ?? 0;

                if (totalColorPercent != 100)
                {
                    throw new System.InvalidOperationException(
                        $"Color percentage total in vehicle '{type}' is {totalColorPercent}%, but it must be exactly 100%.");
                }
            }
        }

        private void CalculateSpawnPlan(int totalToSpawn)
        {
            int totalPercent = _vehicleData.Values.Sum(c => c.Percent);
            // Validation has already thrown for any total other than 100, so the divisor below is
            // 100.
            if (totalPercent < 100) return;

            int remaining = totalToSpawn;

            foreach (var entry in _vehicleData)
            {
                // Example: 7 vehicles at 50/50 gives RoundToInt(3.5) = 4 each, because Unity
                // rounds halves to even; that makes 8, and remaining is -1.
                int count = Mathf.RoundToInt(totalToSpawn * entry.Value.Percent / (float)totalPercent);
                _spawnPlan[entry.Key] = count;
                _spawnedCount[entry.Key] = 0;
                remaining -= count;
            }

            // Fix rounding error by redistributing the rest
            if (remaining > 0)
            {
                // Example: 10 vehicles at 33/33/34 give 3.3, 3.3 and 3.4, each rounded to 3;
                // remaining is 1, so the first type goes up to 4.
                var keys = _spawnPlan.Keys.ToList();
                foreach (var key in keys)
                {
                    _spawnPlan[key] += 1;
                    remaining--;
                    if (remaining == 0) break;
                }
            }
            else if (remaining < 0)
            {
                // Too many after rounding: the last types give one back each.
                var keys = _spawnPlan.Keys.Reverse().ToList();
                foreach (var key in keys)
                {
                    _spawnPlan[key] -= 1;
                    remaining++;
                    if (remaining == 0) break;
                }
            }
        }

        public VehicleSpawnData GetNextVehicle()
        {
            // Types are served in the plan's order, so one type's whole quota goes out before the
            // next type is reached.
            foreach (var kvp in _spawnPlan)
            {
                if (_spawnedCount[kvp.Key] < kvp.Value)
                {
                    _spawnedCount[kvp.Key]++;

                    CarType carType = _vehicleData[kvp.Key];
                    return new VehicleSpawnData(carType.VehiclePrefab, SelectColor(carType));
                }
            }

            return null; // All quotas are filled
        }

        private Color SelectColor(CarType carType)
        {
            // Random.Range with int arguments excludes the maximum, so chance runs from 1 to 100.
            // Example: options at 20 and 80 give the first color for 1 to 20 and the second for 21
            // to 100.
            int chance = Random.Range(1, 101);
            int accumulated = 0;

            foreach (var option in carType.ColorOptions)
            {
                accumulated += option.Percent;
                if (chance <= accumulated)
                    return option.Color;
            }

            // Reached only when the running total never gets to chance; the last option's color is
            // used then.
            return carType.ColorOptions.Last().Color;
        }

        /// <summary>
        /// Result of GetNextVehicle: the prefab to spawn and the color chosen for it.
        /// </summary>
        public class VehicleSpawnData
        {
            public GameObject prefab;
            public Color color;

            public VehicleSpawnData(GameObject prefab, Color color)
            {
                this.prefab = prefab;
                this.color = color;
            }
        }
    }
}
