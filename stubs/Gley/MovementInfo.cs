// Stand-in for Gley.TrafficSystem.Internal.MovementInfo and TrafficSystemConstants (Gley traffic
// system): the waypoints a vehicle knows ahead of it (the first one is where it is heading), the
// speed correction applied to it, and what its behaviours ask about the road ahead.
using System;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

namespace Gley.TrafficSystem.Internal
{
    public static class TrafficSystemConstants
    {
        /// <summary>The speed answered when there is no such waypoint ahead.</summary>
        public const float DEFAULT_SPEED = -1f;
    }

    public class MovementInfo
    {
        /// <summary>Raised with the vehicle index each time a vehicle's known list changes.</summary>
        public static event Action<int> OnKnownListUpdated;

        private readonly int _vehicleIndex;
        private readonly Transform _vehicle;
        private readonly List<Waypoint> _waypoints;
        private readonly List<int> _known = new List<int>();

        internal MovementInfo(int vehicleIndex, Transform vehicle, List<Waypoint> waypoints)
        {
            _vehicleIndex = vehicleIndex;
            _vehicle = vehicle;
            _waypoints = waypoints;
        }

        /// <summary>Factor (0..1) on the waypoint speed.</summary>
        public float MaxSpeedCorrection { get; private set; } = 1f;
        /// <summary>The nearest obstacle ahead, set by whoever detects it.</summary>
        public float3 ClosestObstaclePoint { get; set; }
        public IReadOnlyList<int> KnownWaypoints => _known;

        public void SetMaxSpeedCorrectionPercent(float percent) => MaxSpeedCorrection = percent;

        /// <summary>Degrees between the vehicle's heading and the way to known waypoint index.</summary>
        public int GetAngle(int index)
        {
            if (index >= _known.Count) return 0;
            return Mathf.RoundToInt(Vector3.Angle(_vehicle.forward, _waypoints[_known[index]].position - _vehicle.position));
        }

        /// <summary>Speed (km/h) of the waypoint the vehicle heads to.</summary>
        public float GetFirstWaypointSpeed() => _known.Count > 0 ? _waypoints[_known[0]].maxSpeed : TrafficSystemConstants.DEFAULT_SPEED;

        /// <summary>Speed (km/h) of the first known waypoint slower than the one headed to.</summary>
        public float GetFirstSlowDownSpeed()
        {
            int index = FirstSlowDown();
            return index < 0 ? TrafficSystemConstants.DEFAULT_SPEED : _waypoints[index].maxSpeed;
        }

        public float3 GetFirstSlowDownPosition()
        {
            int index = FirstSlowDown();
            return index < 0 ? _vehicle.position : _waypoints[index].position;
        }

        private int FirstSlowDown()
        {
            for (int i = 1; i < _known.Count; i++)
                if (_waypoints[_known[i]].maxSpeed < _waypoints[_known[0]].maxSpeed) return _known[i];
            return -1;
        }

        internal void SetKnown(IEnumerable<int> waypoints)
        {
            _known.Clear();
            _known.AddRange(waypoints);
            OnKnownListUpdated?.Invoke(_vehicleIndex);
        }
    }
}
