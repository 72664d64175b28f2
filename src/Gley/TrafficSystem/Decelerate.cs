/*
 * Slows a vehicle toward the first slow-down point's speed and position, and calls Stop when that
 * slow-down speed equals the default speed constant.
 */
using Gley.TrafficSystem.Internal;

namespace Gley.TrafficSystem
{
    public class Decelerate : VehicleBehaviour
    {
        /// <inheritdoc/>
        public override BehaviourResult Execute(MovementInfo knownWaypointsList, float requiredBrakePower, bool stopTargetReached, Unity.Mathematics.float3 stopPosition, int currentGear)
        {
            BehaviourResult result = new();
            // The result is filled before the stop check, so it is still returned when Stop is
            // called.
            PerformForwardMovement(ref result, knownWaypointsList.GetFirstWaypointSpeed(), knownWaypointsList.GetFirstSlowDownSpeed(), knownWaypointsList.GetFirstSlowDownPosition(), requiredBrakePower, 0.5f, 0);

            if (knownWaypointsList.GetFirstSlowDownSpeed() == TrafficSystemConstants.DEFAULT_SPEED)//vehicle should stop
            {
                Stop();
            }
            return result;
        }


        public override void OnDestroy()
        {
        }
    }
}
