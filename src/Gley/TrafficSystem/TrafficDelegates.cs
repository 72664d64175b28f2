/*
 * Declares callback signatures for traffic behaviour: validating a spawn position from a vehicle's
 * size and rotation, resizing the front trigger collider by speed, choosing a spawn waypoint among
 * neighbours, and switching traffic light objects by colour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gley.TrafficSystem
{
    public delegate bool CustomPositionValidation(Vector3 vehiclePosition, float vehicleLength, float vehicleHeight, float vehicleWidth, Quaternion vehicleRotation);

    public delegate void ModifyTriggerSize(float currentSpeed, BoxCollider frontCollider, float maxSpeed, float minTriggerLength, float maxTriggerLength);

    public delegate int SpawnWaypointSelector(List<Vector2Int> neighbors, Vector3 position, Vector3 direction, VehicleTypes vehicleType, bool useWaypointPriority);

    public delegate void TrafficLightsBehaviour(TrafficLightsColor currentRoadColor, GameObject[] redLightObjects, GameObject[] yellowLightObjects, GameObject[] greenLightObjects, string name);
}
