// Stand-in for Gley.TrafficSystem.API, Events, TrafficOptions and Area (Gley traffic system):
// the calls that start the traffic with a pool of vehicles, follow the players, find and remove
// vehicles, and the waypoint event. The work is done by Internal.TrafficManager.
using System;
using Gley.TrafficSystem.Internal;
using UnityEngine;

namespace Gley.TrafficSystem
{
    public static class API
    {
        /// <summary>
        /// Starts the traffic around the players with the given (inactive) pooled vehicles; the
        /// vehicle index used by the other calls is the position in that array.
        /// </summary>
        public static void Initialize(Transform[] activeCameras, VehicleComponent[] vehicles, TrafficOptions options)
            => TrafficManager.Instance.Initialize(activeCameras, vehicles, options);

        public static bool IsInitialized() => TrafficManager.Live != null && TrafficManager.Live.IsInitialized;

        /// <summary>Replaces the transforms the traffic is kept around.</summary>
        public static void SetCameras(Transform[] activeCameras)
        {
            if (IsInitialized()) TrafficManager.Live.SetPlayers(activeCameras);
        }

        public static VehicleComponent GetVehicleComponent(int vehicleIndex)
            => IsInitialized() ? TrafficManager.Live.GetVehicle(vehicleIndex) : null;

        /// <summary>Sends the vehicle back to the pool; it may be placed again elsewhere.</summary>
        public static void RemoveVehicle(int vehicleIndex)
        {
            if (IsInitialized()) TrafficManager.Live.RemoveVehicle(vehicleIndex);
        }

        public static void RemoveVehicle(GameObject vehicle)
        {
            if (IsInitialized()) TrafficManager.Live.RemoveVehicle(TrafficManager.Live.IndexOf(vehicle));
        }
    }

    public static class Events
    {
        public delegate void WaypointReached(int vehicleIndex, int waypointIndex, string data);

        /// <summary>Raised when a vehicle reaches a waypoint that carries event data.</summary>
        public static event WaypointReached OnWaypointReached;

        internal static void TriggerWaypointReachedEvent(int vehicleIndex, int waypointIndex, string data)
            => OnWaypointReached?.Invoke(vehicleIndex, waypointIndex, data);
    }

    /// <summary>
    /// Start settings. A distance of -1 lets the system choose; InitialDensity is the number of
    /// vehicles kept on the road (-1: the whole pool).
    /// </summary>
    public class TrafficOptions
    {
        public int ActiveSquaresLevel { get; set; } = 1;
        public Area DisableWaypointsArea { get; set; }
        public float DistanceToRemove { get; set; } = -1;
        public float GreenLightTime { get; set; } = -1;
        public int InitialDensity { get; set; } = -1;
        public bool LightsOn { get; set; }
        public float MinDistanceToAdd { get; set; } = -1;
        public bool UseWaypointPriority { get; set; }
        public float YellowLightTime { get; set; } = -1;
    }

    /// <summary>A sphere of the world (radius 0: none).</summary>
    [Serializable]
    public class Area
    {
        public Vector3 center;
        public float radius;

        public bool Contains(Vector3 position) => radius > 0 && Vector3.Distance(center, position) <= radius;
    }
}
