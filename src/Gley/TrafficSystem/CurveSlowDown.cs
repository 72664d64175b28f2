/*
 * Caps a vehicle's maximum speed on curves. While active it listens to the shared known-list
 * update event and sets a max-speed correction factor from the upcoming angle. Execute only
 * returns an empty result.
 */
using Gley.TrafficSystem.Internal;
using Unity.Mathematics;

namespace Gley.TrafficSystem
{
    public class CurveSlowDown : VehicleBehaviour
    {
        protected override void OnBecomeActive()
        {
            base.OnBecomeActive();
            MovementInfo.OnKnownListUpdated += KnownListUpdatedHandler;
        }


        protected override void OnBecameInactive()
        {
            base.OnBecameInactive();
            MovementInfo.OnKnownListUpdated -= KnownListUpdatedHandler;
            // Resetting the factor to 1 removes any curve cap, so the vehicle is not left slowed
            // once this behaviour is off.
            VehicleComponent.MovementInfo.SetMaxSpeedCorrectionPercent(1);
        }


        public override BehaviourResult Execute(MovementInfo knownWaypointsList, float requiredBrakePower, bool stopTargetReached, float3 stopPosition, int currentGear)
        {
            return new BehaviourResult();
        }


        void KnownListUpdatedHandler(int vehicleIndex)
        {
            // The event is static and raised for every vehicle, so only updates for this
            // behaviour's own vehicle are handled.
            if (vehicleIndex == VehicleIndex)
            {
                int angle = math.clamp(VehicleComponent.MovementInfo.GetAngle(1), 0, 20);
                if (angle > 2 && VehicleComponent.GetCurrentSpeedMS().ToKMH() / VehicleComponent.maxPossibleSpeed > 0.6f)
                {
                    // Example: angle 10 gives 1 - 10/25 = 0.6; because of the clamp to 20, the
                    // factor never drops below 0.2.
                    VehicleComponent.MovementInfo.SetMaxSpeedCorrectionPercent(1 - (float)angle / 25);
                }
                else
                {
                    VehicleComponent.MovementInfo.SetMaxSpeedCorrectionPercent(1);
                }
            }
        }


        public override void OnDestroy()
        {
            MovementInfo.OnKnownListUpdated -= KnownListUpdatedHandler;

        }
    }
}
