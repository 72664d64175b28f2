/*
 * Asset listing the traffic vehicles by id, each with a prefab, a share of the traffic and a set
 * of weighted colors. TrafficVehicleFactory copies these entries and requires the vehicle shares,
 * and each vehicle's color shares, to total exactly 100.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalvovo.Utils;

namespace Dalvovo.Application.PS.Services
{
    [CreateAssetMenu(fileName = "TrafficVehicleDatabase", menuName = "ScriptableObjects/TrafficVehicleDatabase", order = 2)]
    public class TrafficVehicleDatabase : ScriptableObject
    {
        [SerializeField] private SerializableDictionary<TrafficVehiclesId, CarType> _trafficVehicles = new();

        public SerializableDictionary<TrafficVehiclesId, CarType> GetVehicles()
        {
            return _trafficVehicles;
        }
    }

    [System.Serializable]
    public class CarType
    {
        [SerializeField] private GameObject _vehiclePrefab;
        /// <summary>
        /// The range limits inspector edits only; the Percent setter accepts any value.
        /// </summary>
        [Range(1, 100)]
        [SerializeField] private int _percent;

        [SerializeField] private List<ColorOption> _colorOptions = new();

        /// <summary>
        /// A new entry starts at 1, the lowest value the inspector range allows.
        /// </summary>
        public CarType() { _percent = 1; }

        public GameObject VehiclePrefab => _vehiclePrefab;
        public int Percent { get => _percent; set => _percent = value; }
        public List<ColorOption> ColorOptions => _colorOptions;
    }

    [System.Serializable]
    public class ColorOption
    {
        /// <summary>
        /// A default option is white at 100, so a single untouched option already passes the
        /// factory's color check.
        /// </summary>
        [SerializeField] private Color _color = new(1f, 1f, 1f, 1f);
        [Range(1,100)]
        [SerializeField] private int _percent = 100;

        public Color Color => _color;
        public int Percent { get => _percent; set => _percent = value; }
    }
}
