using Gley.TrafficSystem.Internal;
using UnityEngine;

namespace Gley.TrafficSystem
{
    public class AvoidReverse : VehicleBehaviour
    {
        public override BehaviourResult Execute(MovementInfo knownWaypointsList, float requiredBrakePower, bool stopTargetReached, Unity.Mathematics.float3 stopPosition, int currentGear)
        {
            BehaviourResult result = new BehaviourResult();
            // Reverse gear; steering below only starts once the gearbox has actually reached it.
            result.TargetGear = -1;
            if (currentGear == result.TargetGear)
            {
                if (VehicleComponent.frontTrigger.transform.localEulerAngles.y > 0)//the car is already turning left; for some reason we need to cancel that
                {
                    Steer(ref result, -1);//so steer right
                }
                else
                {
                    Steer(ref result, 1);
                }
            }
            // Brake values at or below 0.1, or already 1 and above, pass through unchanged.
            if (requiredBrakePower > 0.1f && requiredBrakePower < 1f)//if the car reversed to much, we need to accelerate a bit
            {
                requiredBrakePower = 1f;
            }
            // Aim for speed 0 at the nearest obstacle, keeping the stop distance.
            PerformForwardMovement(ref result, knownWaypointsList.GetFirstWaypointSpeed(), 0, knownWaypointsList.ClosestObstaclePoint, requiredBrakePower, 0.95f, VehicleComponent.distanceToStop);
            return result;
        }
        public override void OnDestroy()
        {

        }
    }
}
