// Stand-in for Gley.TrafficSystem.Internal.TrafficManager (Gley traffic system): the scene's
// traffic. Its road is a list of waypoints (plain data: position, next waypoints, speed,
// priority, event data). Once started it keeps the requested number of pooled vehicles on the
// road near the players: it places a free vehicle on a waypoint (not too close to a player or
// another vehicle), drives each one from waypoint to waypoint at the waypoint speed, raises
// Events.OnWaypointReached where a waypoint carries data, and sends back to the pool a vehicle
// at a dead end or too far from every player. Instance is the scene's manager, made on first
// use when the scene has none.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gley.TrafficSystem.Internal
{
    [Serializable]
    public class Waypoint
    {
        public Vector3 position;
        /// <summary>Indexes of the waypoints a vehicle may drive to from here.</summary>
        public int[] neighbors = new int[0];
        /// <summary>km/h</summary>
        public float maxSpeed = 50f;
        public int priority = 1;
        /// <summary>Raised with Events.OnWaypointReached when not empty.</summary>
        public string eventData;
    }

    public class TrafficManager : MonoBehaviour
    {
        private const int _KNOWN_AHEAD = 3;
        private const float _AUTO_DISTANCE_TO_REMOVE = 300f;
        private const float _SPAWN_CLEARANCE = 10f;

        private static TrafficManager _instance;

        public List<Waypoint> waypoints = new List<Waypoint>();

        private Transform[] _players = new Transform[0];
        private VehicleComponent[] _vehicles = new VehicleComponent[0];
        private readonly HashSet<int> _disabled = new HashSet<int>();
        private TrafficOptions _options;
        private int _density;

        public static TrafficManager Instance
        {
            get
            {
                if (Live == null)
                    _instance = new GameObject("TrafficManager").AddComponent<TrafficManager>();
                return _instance;
            }
        }

        /// <summary>The scene's manager, or null (none is made).</summary>
        internal static TrafficManager Live
        {
            get
            {
                if (_instance == null) _instance = FindAnyObjectByType<TrafficManager>(FindObjectsInactive.Include);
                return _instance;
            }
        }

        public bool IsInitialized { get; private set; }

        internal void Initialize(Transform[] players, VehicleComponent[] vehicles, TrafficOptions options)
        {
            gameObject.SetActive(true);
            _players = players;
            _vehicles = vehicles;
            _options = options;
            _density = options.InitialDensity < 0 ? vehicles.Length : Mathf.Min(options.InitialDensity, vehicles.Length);
            _disabled.Clear();
            for (int i = 0; i < waypoints.Count; i++)
                if (options.DisableWaypointsArea != null && options.DisableWaypointsArea.Contains(waypoints[i].position)) _disabled.Add(i);
            for (int i = 0; i < vehicles.Length; i++)
                vehicles[i].Initialize(i, new MovementInfo(i, vehicles[i].transform, waypoints), options.LightsOn);
            IsInitialized = true;
            FillRoad();
        }

        internal void SetPlayers(Transform[] players) => _players = players;

        internal VehicleComponent GetVehicle(int index) => index >= 0 && index < _vehicles.Length ? _vehicles[index] : null;

        internal int IndexOf(GameObject vehicle) => Array.FindIndex(_vehicles, v => v != null && v.gameObject == vehicle);

        internal void RemoveVehicle(int index)
        {
            var vehicle = GetVehicle(index);
            if (vehicle != null && vehicle.gameObject.activeSelf) vehicle.DeactivateVehicle();
        }

        private void OnDisable() => IsInitialized = false;

        private void Update()
        {
            if (!IsInitialized) return;
            for (int i = 0; i < _vehicles.Length; i++)
            {
                var vehicle = _vehicles[i];
                if (vehicle == null || !vehicle.gameObject.activeSelf) continue;
                Drive(i, vehicle);
                if (vehicle.gameObject.activeSelf && NearestPlayer(vehicle.transform.position) > DistanceToRemove) RemoveVehicle(i);
            }
            FillRoad();
        }

        private float DistanceToRemove => _options.DistanceToRemove > 0 ? _options.DistanceToRemove : _AUTO_DISTANCE_TO_REMOVE;
        private float MinDistanceToAdd => Mathf.Max(_options.MinDistanceToAdd, 0f);

        private void Drive(int index, VehicleComponent vehicle)
        {
            var known = vehicle.MovementInfo.KnownWaypoints;
            if (known.Count == 0)
            {
                RemoveVehicle(index);
                return;
            }
            int target = known[0];
            var waypoint = waypoints[target];
            float speed = Mathf.Min(waypoint.maxSpeed, vehicle.maxPossibleSpeed) / 3.6f * vehicle.MovementInfo.MaxSpeedCorrection;
            if (!vehicle.MoveTowards(waypoint.position, speed, Time.deltaTime)) return;
            vehicle.MovementInfo.SetKnown(PathFrom(known.Skip(1).ToList(), target));
            if (!string.IsNullOrEmpty(waypoint.eventData)) Events.TriggerWaypointReachedEvent(index, target, waypoint.eventData);
        }

        /// <summary>The known list extended from its last waypoint (or from start) by random next waypoints.</summary>
        private List<int> PathFrom(List<int> path, int start)
        {
            int last = path.Count > 0 ? path[path.Count - 1] : start;
            while (path.Count < _KNOWN_AHEAD && waypoints[last].neighbors.Length > 0)
            {
                last = waypoints[last].neighbors[UnityEngine.Random.Range(0, waypoints[last].neighbors.Length)];
                path.Add(last);
            }
            return path;
        }

        private void FillRoad()
        {
            int active = _vehicles.Count(v => v != null && v.gameObject.activeSelf);
            while (active < _density)
            {
                var vehicle = _vehicles.FirstOrDefault(v => v != null && !v.gameObject.activeSelf);
                int start = PickSpawnWaypoint();
                if (vehicle == null || start < 0) return;
                var path = PathFrom(new List<int>(), start);
                vehicle.ActivateVehicle(waypoints[start].position, Quaternion.LookRotation(waypoints[path[0]].position - waypoints[start].position));
                vehicle.MovementInfo.SetKnown(path);
                active++;
            }
        }

        /// <summary>A random free waypoint with a way on, within reach of a player (weighted by priority when asked); -1 if none.</summary>
        private int PickSpawnWaypoint()
        {
            var candidates = new List<int>();
            for (int i = 0; i < waypoints.Count; i++)
            {
                var position = waypoints[i].position;
                float distance = NearestPlayer(position);
                if (_disabled.Contains(i) || waypoints[i].neighbors.Length == 0 || distance < MinDistanceToAdd || distance > DistanceToRemove) continue;
                if (_vehicles.Any(v => v != null && v.gameObject.activeSelf && Vector3.Distance(v.transform.position, position) < _SPAWN_CLEARANCE)) continue;
                int weight = _options.UseWaypointPriority ? Mathf.Max(1, waypoints[i].priority) : 1;
                for (int w = 0; w < weight; w++) candidates.Add(i);
            }
            return candidates.Count == 0 ? -1 : candidates[UnityEngine.Random.Range(0, candidates.Count)];
        }

        /// <summary>Distance to the nearest live player (infinite when there is none).</summary>
        private float NearestPlayer(Vector3 position)
        {
            float nearest = float.PositiveInfinity;
            foreach (var player in _players)
                if (player != null) nearest = Mathf.Min(nearest, Vector3.Distance(player.position, position));
            return nearest;
        }
    }
}
