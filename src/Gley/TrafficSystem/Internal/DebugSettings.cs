/*
 * Holds debug switches for the traffic system as a ScriptableObject asset. Every switch is a plain
 * public bool that stays false until set on the asset.
 */
using UnityEngine;

namespace Gley.TrafficSystem.Internal
{
    public class DebugSettings : ScriptableObject
    {
        public bool debug;

        public bool debugSpeed;
        public bool debugBehaviours;
        public bool debugIntersections;

        public bool debugWaypoints;
        public bool debugDisabledWaypoints;

        public bool drawBodyForces;
        public bool debugDensity;
        public bool debugPathFinding;


        public bool DebugSpawnWaypoints;
        public bool DebugPlayModeWaypoints;
        public bool ShowIndex;
        public bool ShowPosition;
        public bool ShowBlinkers;
        public bool DebugGiveWay;
    }
}
